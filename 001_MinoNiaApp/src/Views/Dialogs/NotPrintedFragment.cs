/*
 * Lets the user set or clear the course of one order dish through four tappable labels: VIP,
 * second, third and fourth. OnCreateView highlights the label that matches ItemViewModel.Course.
 * Each click handler resets the other three labels to transparent and gray, then toggles its own
 * label. If that course is already set, the handler sends "default" to SelectCourseCommand and
 * removes the highlight; otherwise it highlights the label and sends the course key "vip", "2",
 * "3" or "4". After 200 ms every handler runs the page's CloseCommand. The dialog is cancelable,
 * hosted over the Order fragment, and sized on resume to 80 percent of the screen width.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Views.Fragments;
using MinoNia.App.Core.ViewModels.Dialogs;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MinoNia.App.Core;
using MinoNia.App.Core.Resources;
using AndroidX.Core.Content;
using MinoNia.App.Core.ViewModels.Pages;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Microsoft.AppCenter.Crashes;
using System;
using AndroidX.Fragment.App;

namespace MinoNia.App.Views.Dialogs
{
    [MvxDialogFragmentPresentation(Cancelable = true, FragmentHostViewType = typeof(Fragments.BasedOnMainActivity.Order))]
    [Register("NotPrintedFragment")]
    public class NotPrintedFragment : MvxDialogFragment<NotPrinted>
    {
        /// <summary>
        /// Label fields filled in OnCreateView and read by every click handler, which change their
        /// colors directly rather than through bindings.
        /// </summary>
        private TextView _courseFourth;
        private TextView _courseSecond;
        private TextView _courseThrid;
        private TextView _courseVip;

        /// <summary>
        /// Reads ViewModel.ItemVm on every access, so each handler sees the course value at the
        /// moment of the click.
        /// </summary>
        public Core.ViewModels.VmItems.OrderDishItemVm ItemViewModel => ViewModel.ItemVm;

        /// <summary>
        /// The override has an empty body and does not call the base method, so nothing is written
        /// to outState.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState){}
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated without a parent; the heading label is then set from the translation table.
            var view = this.BindingInflate(Resource.Layout.not_printed_dialog, null);
            view.FindViewById<TextView>(Resource.Id.ctg_notprinted_name).Text = Translate.courses;

            // ctg_notprinted_0 is the VIP label; the other ids carry their course number.
            _courseVip = view.FindViewById<TextView>(Resource.Id.ctg_notprinted_0);
            _courseVip.Click += CourseVipOnClick;
            _courseFourth = view.FindViewById<TextView>(Resource.Id.ctg_notprinted_4);
            _courseFourth.Click += CourseFourthOnClick;
            _courseSecond = view.FindViewById<TextView>(Resource.Id.ctg_notprinted_2);
            _courseSecond.Click += CourseSecondOnClick;
            _courseThrid = view.FindViewById<TextView>(Resource.Id.ctg_notprinted_3);
            _courseThrid.Click += CourseThridOnClick;


            // At most one label starts highlighted. If Course matches none of these four values,
            // all four keep their layout styling.
            if (ItemViewModel.Course == MinoNia.Shared.Enums.OrderItemCourseInternal.Vip)
            {
                _courseVip.SetBackgroundResource(Resource.Drawable.ripple_white_secondary);
                _courseVip.SetTextColor(Android.Graphics.Color.White);
            }
            else if (ItemViewModel.Course == MinoNia.Shared.Enums.OrderItemCourseInternal.Second)
            {
                _courseSecond.SetBackgroundResource(Resource.Drawable.ripple_white_secondary);
                _courseSecond.SetTextColor(Android.Graphics.Color.White);
            }
            else if (ItemViewModel.Course == MinoNia.Shared.Enums.OrderItemCourseInternal.Third)
            {
                _courseThrid.SetBackgroundResource(Resource.Drawable.ripple_white_secondary);
                _courseThrid.SetTextColor(Android.Graphics.Color.White);
            }
            else if (ItemViewModel.Course == MinoNia.Shared.Enums.OrderItemCourseInternal.Fourth)
            {
                _courseFourth.SetBackgroundResource(Resource.Drawable.ripple_white_secondary);
                _courseFourth.SetTextColor(Android.Graphics.Color.White);
            }
            return view;
        }
        public override void OnResume()
        {
            // 80 percent of the screen width, truncated: 1000 px gives 800 px.
            var widthPixels = (int)(Resources.DisplayMetrics.WidthPixels / 1.25);
            var windowAttributes = Dialog.Window.Attributes;
            windowAttributes.Width = widthPixels;
            Dialog.Window.Attributes = windowAttributes;

            base.OnResume();
        }
        private async void CourseThridOnClick(object sender, EventArgs eventArgs)
        {
            // The other three labels are reset first, so at most one label is highlighted after
            // the click.
            _courseSecond.SetBackgroundColor(Color.Transparent);
            _courseSecond.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.gray));
            _courseFourth.SetBackgroundColor(Color.Transparent);
            _courseFourth.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.gray));
            _courseVip.SetBackgroundColor(Color.Transparent);
            _courseVip.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.gray));
            // Course is checked before the command runs. Tapping the already selected third course
            // sends "default" and clears the highlight.
            if (ItemViewModel.Course == MinoNia.Shared.Enums.OrderItemCourseInternal.Third)
            {
                ItemViewModel.SelectCourseCommand.Execute("default");
                _courseThrid.SetBackgroundColor(Color.Transparent);
                _courseThrid.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.gray));
            }
            else
            {
                // The highlight is drawn before the command runs, so it appears at once even while
                // the view model updates.
                _courseThrid.SetBackgroundResource(Resource.Drawable.ripple_white_secondary);
                _courseThrid.SetTextColor(Android.Graphics.Color.White);
                ItemViewModel.SelectCourseCommand.Execute("3");
            }
            // The 200 ms pause keeps the new highlight visible briefly before CloseCommand closes
            // the dialog.
            await System.Threading.Tasks.Task.Delay(200);
            ViewModel.CloseCommand.Execute();
        }
        private async void CourseSecondOnClick(object sender, EventArgs eventArgs)
        {
            // Any exception in this handler's body, including from the command or the close, is
            // reported through App Center's Crashes.TrackError and not rethrown.
            try
            {
                _courseThrid.SetBackgroundColor(Color.Transparent);
                _courseThrid.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.gray));
                _courseFourth.SetBackgroundColor(Color.Transparent);
                _courseFourth.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.gray));
                _courseVip.SetBackgroundColor(Color.Transparent);
                _courseVip.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.gray));
                // Same toggle rule as the third course: tapping the already selected second course
                // sends "default".
                if (ItemViewModel.Course == MinoNia.Shared.Enums.OrderItemCourseInternal.Second)
                {
                    ItemViewModel.SelectCourseCommand.Execute("default");
                    _courseSecond.SetBackgroundColor(Color.Transparent);
                    _courseSecond.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.gray));
                }
                else
                {
                    _courseSecond.SetBackgroundResource(Resource.Drawable.ripple_white_secondary);
                    _courseSecond.SetTextColor(Android.Graphics.Color.White);
                    ItemViewModel.SelectCourseCommand.Execute("2");
                }
                await System.Threading.Tasks.Task.Delay(200);
                ViewModel.CloseCommand.Execute();
            }
            catch(Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        private async void CourseFourthOnClick(object sender, EventArgs eventArgs)
        {
            _courseSecond.SetBackgroundColor(Color.Transparent);
            _courseSecond.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.gray));
            _courseVip.SetBackgroundColor(Color.Transparent);
            _courseVip.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.gray));
            _courseThrid.SetBackgroundColor(Color.Transparent);
            _courseThrid.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.gray));
            // The fourth course toggles the same way, sending "4" when it is selected and
            // "default" when it is deselected.
            if (ItemViewModel.Course == MinoNia.Shared.Enums.OrderItemCourseInternal.Fourth)
            {
                ItemViewModel.SelectCourseCommand.Execute("default");
                _courseFourth.SetBackgroundColor(Color.Transparent);
                _courseFourth.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.gray));
            }
            else
            {
                _courseFourth.SetBackgroundResource(Resource.Drawable.ripple_white_secondary);
                _courseFourth.SetTextColor(Android.Graphics.Color.White);
                ItemViewModel.SelectCourseCommand.Execute("4");
            }
            await System.Threading.Tasks.Task.Delay(200);
            ViewModel.CloseCommand.Execute();
        }
        private async void CourseVipOnClick(object sender, EventArgs eventArgs)
        {
            _courseThrid.SetBackgroundColor(Color.Transparent);
            _courseThrid.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.gray));
            _courseFourth.SetBackgroundColor(Color.Transparent);
            _courseFourth.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.gray));
            _courseSecond.SetBackgroundColor(Color.Transparent);
            _courseSecond.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.gray));
            // VIP follows the same toggle, but the key it sends is "vip" rather than a number.
            if (ItemViewModel.Course == MinoNia.Shared.Enums.OrderItemCourseInternal.Vip)
            {
                ItemViewModel.SelectCourseCommand.Execute("default");
                _courseVip.SetBackgroundColor(Color.Transparent);
                _courseVip.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.gray));
            }
            else
            {
                _courseVip.SetBackgroundResource(Resource.Drawable.ripple_white_secondary);
                _courseVip.SetTextColor(Android.Graphics.Color.White);
                ItemViewModel.SelectCourseCommand.Execute("vip");
            }
            await System.Threading.Tasks.Task.Delay(200);
            ViewModel.CloseCommand.Execute();
        }
    }
}
