/*
 * Shows a dialog for editing a payment sum. It is bound to PaymentItemSumDialogViewModel, and its
 * layout is inflated through MvvmCross binding so the layout's own bindings reach the view model.
 * On each resume the window is resized to 80 percent of the screen width, and canceling the dialog
 * runs the view model's CloseCommand.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Extensions;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using System;
using AndroidX.Fragment.App;
using MinoNia.App.Core;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Combiners;


namespace MinoNia.App.Views.Dialogs
{
    [MvxDialogFragmentPresentation]
    [Register("EditPaymentSumFragment")]
    public class EditPaymentSumFragment : MvxDialogFragment<PaymentItemSumDialogViewModel>
    {
        private View _view;

        public EditPaymentSumFragment() { }
        /// <summary>
        /// Constructor the runtime uses when it re-creates the managed object for an existing Java
        /// instance.
        /// </summary>
        public EditPaymentSumFragment(IntPtr intPtr, JniHandleOwnership jniHandleOwnership) : base(intPtr, jniHandleOwnership) { }

        public override void OnResume()
        {
            // Dividing by 1.25 gives 80 percent of the screen width, and the int cast truncates
            // the result: 1080 px becomes 864 px.
            var widthPixels = (int)(Resources.DisplayMetrics.WidthPixels / 1.25);
            var windowAttributes = Dialog.Window.Attributes;
            windowAttributes.Width = widthPixels;
            // Assigning the attributes back is the step that makes the window apply the new width.
            Dialog.Window.Attributes = windowAttributes;
            // Removed first, so after several resumes one cancel still runs CloseCommand once.
            Dialog.CancelEvent -= DialogOnCancelEvent;
            Dialog.CancelEvent += DialogOnCancelEvent;
            base.OnResume();
        }

        private void DialogOnCancelEvent(object sender, EventArgs e)
        {
            // Runs when the dialog is canceled and leaves the closing to the view model.
            ViewModel.CloseCommand.Execute();
        }

        public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated without a parent because the dialog window hosts the returned view; _view
            // keeps the reference.
            _view = this.BindingInflate(Resource.Layout.EditPaymentSumFragment, null);
            return _view;
        }
    }
}
