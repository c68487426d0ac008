/*
 * Collects a guest count for a table through an on-screen digit keypad, backed by GuestsCountPage.
 * OnCreateView inflates the layout, and InitDialog binds the count and error text, styles the
 * eleven keys, hooks their clicks and presets the count to "1". FirstTime makes the first digit
 * after opening, or after delete, empty GuestsCount before DigitClickCommand handles it, so that
 * digit replaces the preset instead of joining it. A dialog cancel runs CloseCommand through a
 * handler that is re-subscribed on each resume. The dialog is cancelable and hosted over
 * ChooseTable.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using MinoNia.App.Core.ViewModels;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MinoNia.App.Extensions;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using AndroidX.Fragment.App;
using MinoNia.App.Core.ViewModels.Pages;

namespace MinoNia.App.Views.Dialogs
{
    [MvxDialogFragmentPresentation(Cancelable = true, FragmentHostViewType = typeof(Fragments.BasedOnMainActivity.ChooseTable))]
    [Register("GuestCountFragment")]
    public class GuestCountFragment : MvxDialogFragment<GuestsCountPage>
    {
        public GuestCountFragment()
        {
            // RetainInstance keeps this fragment object across configuration changes such as
            // rotation, so fields like FirstTime survive them. Both constructors set it, so it
            // holds however the object is created.
            RetainInstance = true;
        }

        public GuestCountFragment(IntPtr intPtr, JniHandleOwnership jniHandleOwnership) : base(intPtr, jniHandleOwnership)
        {
            RetainInstance = true;
        }

        /// <summary>
        /// True when the next digit key must empty GuestsCount first. InitDialog and the delete key
        /// set it, and the first digit press clears it.
        /// </summary>
        public bool FirstTime { get; set; }

        public override void OnResume()
        {
            // Same width rule as the other dialogs: 80 percent of the screen width, so 720 px
            // gives 576 px.
            var widthPixels = (int)(Resources.DisplayMetrics.WidthPixels / 1.25);
            var windowAttributes = Dialog.Window.Attributes;
            windowAttributes.Width = widthPixels;
            Dialog.Window.Attributes = windowAttributes;
            // Removed before it is added again, so repeated resumes do not stack duplicate
            // CloseCommand calls.
            Dialog.CancelEvent -= DialogOnCancelEvent;
            Dialog.CancelEvent += DialogOnCancelEvent;
            base.OnResume();
        }

        public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // _view has to be assigned before InitDialog runs, because InitDialog looks up every
            // control inside it.
            _view = this.BindingInflate(Resource.Layout.GuestCount_fragment, null);
            InitDialog();
            return _view;
        }

        private void InitDialog()
        {
            // One binding set holds the count and error bindings, and none of them take effect
            // until Apply is called below.
            var bindingSet = this.CreateBindingSet<GuestCountFragment, GuestsCountPage>();

            _value = _view.FindViewById<global::Android.Widget.TextView>(Resource.Id.guest_count_value);
            // The binding is two-way, so the TextView text and GuestsCount in the view model
            // follow each other.
            bindingSet.Bind(this._value).To(vm => vm.GuestsCount).TwoWay();

            _subTitle = _view.FindViewById<global::Android.Widget.TextView>(Resource.Id.guest_count_table_title);
            _title = _view.FindViewById<global::Android.Widget.TextView>(Resource.Id.guest_count_value_title);
            // The title is set once from the translation table and is not bound.
            _title.Text = Core.Resources.Translate.guest_count;

            _textError = _view.FindViewById<global::Android.Widget.TextView>(Resource.Id.guest_count_edittext_error_text);

            bindingSet.Bind(_textError).To(vm => vm.ErrorText).TwoWay();
            // The same ErrorText also drives the label's visibility, through the PinCodeToVisible
            // value converter.
            bindingSet.Bind(_textError).For( v => v.Visibility).To(vm => vm.ErrorText).WithConversion("PinCodeToVisible").TwoWay();

            // Apply runs before GuestsCount is preset below, so the preset "1" reaches the
            // TextView through the binding.
            bindingSet.Apply();

            _amountBKey0 = _view.FindViewById<global::Android.Widget.Button>(Resource.Id.guest_count_key_0);
            // Every key, digits and delete alike, gets the Roboto regular typeface from the shared
            // Tools.Typefaces table.
            _amountBKey0.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);
            _amountBKey1 = _view.FindViewById<global::Android.Widget.Button>(Resource.Id.guest_count_key_1);
            _amountBKey1.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);
            _amountBKey2 = _view.FindViewById<global::Android.Widget.Button>(Resource.Id.guest_count_key_2);
            _amountBKey2.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);
            _amountBKey3 = _view.FindViewById<global::Android.Widget.Button>(Resource.Id.guest_count_key_3);
            _amountBKey3.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);
            _amountBKey4 = _view.FindViewById<global::Android.Widget.Button>(Resource.Id.guest_count_key_4);
            _amountBKey4.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);
            _amountBKey5 = _view.FindViewById<global::Android.Widget.Button>(Resource.Id.guest_count_key_5);
            _amountBKey5.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);
            _amountBKey6 = _view.FindViewById<global::Android.Widget.Button>(Resource.Id.guest_count_key_6);
            _amountBKey6.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);
            _amountBKey7 = _view.FindViewById<global::Android.Widget.Button>(Resource.Id.guest_count_key_7);
            _amountBKey7.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);
            _amountBKey8 = _view.FindViewById<global::Android.Widget.Button>(Resource.Id.guest_count_key_8);
            _amountBKey8.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);
            _amountBKey9 = _view.FindViewById<global::Android.Widget.Button>(Resource.Id.guest_count_key_9);
            _amountBKey9.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);
            _amountBKeyDel = _view.FindViewById<global::Android.Widget.Button>(Resource.Id.guest_count_key_del);
            _amountBKeyDel.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);

            // All ten digit keys share one handler, which sends the pressed button's own text as
            // the digit.
            _amountBKey0.Click += AmountBKeyOnClick;
            _amountBKey1.Click += AmountBKeyOnClick;
            _amountBKey2.Click += AmountBKeyOnClick;
            _amountBKey3.Click += AmountBKeyOnClick;
            _amountBKey4.Click += AmountBKeyOnClick;
            _amountBKey5.Click += AmountBKeyOnClick;
            _amountBKey6.Click += AmountBKeyOnClick;
            _amountBKey7.Click += AmountBKeyOnClick;
            _amountBKey8.Click += AmountBKeyOnClick;
            _amountBKey9.Click += AmountBKeyOnClick;

            // Delete has its own handler, which runs ClearCommand instead of sending a digit.
            _amountBKeyDel.Click += AmountBKeyDelOnClick;

            FirstTime = true;

            // Presets the count. Because FirstTime is true, the first digit press empties this "1"
            // before it is handled; pressing 4 sends "4" to DigitClickCommand with an empty count.
            ViewModel.GuestsCount = "1";
            // ViewModel.TableItem must already be set when the view is created, since its full
            // name becomes the subtitle.
            _subTitle.Text = ViewModel.TableItem.TableFullName;
        }

        private void AmountBKeyDelOnClick(object sender, EventArgs eventArgs)
        {
            // Re-arming FirstTime means the next digit after a delete again starts from an empty
            // count.
            FirstTime = true;
            ViewModel.ClearCommand.Execute();
        }
        private void AmountBKeyOnClick(object sender, EventArgs eventArgs)
        {
            if (FirstTime)
            {
                // The count is emptied only on the first press; later presses leave GuestsCount to
                // DigitClickCommand.
                ViewModel.GuestsCount = string.Empty;
                FirstTime = false;
            }
            var button = sender as Button;
            // If the sender is not a Button, the command receives null.
            ViewModel.DigitClickCommand.Execute(button?.Text);
        }

        private void DialogOnCancelEvent(object? sender, EventArgs e)
        {
            // A dialog cancel closes through the view model's CloseCommand.
            ViewModel.CloseCommand.Execute();
        }
        /// <summary>
        /// Controls that InitDialog looks up; they stay null until OnCreateView has run.
        /// </summary>
        private TextView _textError;
        private View _view;
        private TextView _value;
        private TextView _subTitle;
        private TextView _title;
        private Button _amountBKey0;
        private Button _amountBKey1;
        private Button _amountBKey2;
        private Button _amountBKey3;
        private Button _amountBKey4;
        private Button _amountBKey5;
        private Button _amountBKey6;
        private Button _amountBKey7;
        private Button _amountBKey8;
        private Button _amountBKey9;
        private Button _amountBKeyDel;
    }
}
