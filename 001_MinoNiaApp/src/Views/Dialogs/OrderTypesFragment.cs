/*
 * Asks the user to choose an order type in a dialog bound to OrderTypesPage, with the layout
 * inflated through MvvmCross binding. OnCreateView fills the cancel button and prompt text from
 * translations. On each resume the window is set to 80 percent of the screen width, and a dialog
 * cancel is routed to the view model's CancelCommand.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using MinoNia.App.Core;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.Dialogs;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using AndroidX.Fragment.App;
using MvvmCross.Commands;

namespace MinoNia.App.Views.Dialogs
{
    [MvxDialogFragmentPresentation]
    [Register("OrderTypesFragment")]
    public class OrderTypesFragment : MvxDialogFragment<OrderTypesPage>
    {
        private View _view;
        /// <summary>
        /// Kept so its translated label can be set; this class attaches no click handler to it.
        /// </summary>
        private Button _orderTypeViewCancelButton;
        public override void OnResume()
        {
            // A 1280 px screen width gives 1024 px.
            var widthPixels = (int)(Resources.DisplayMetrics.WidthPixels / 1.25);
            var windowAttributes = Dialog.Window.Attributes;
            windowAttributes.Width = widthPixels;
            Dialog.Window.Attributes = windowAttributes;
            // Removed before subscribing, so repeated resumes still run CancelCommand once per
            // cancel.
            Dialog.CancelEvent -= DialogOnCancelEvent;
            Dialog.CancelEvent += DialogOnCancelEvent;
            base.OnResume();
        }

        public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _view = this.BindingInflate(Resource.Layout.order_types_fragment, null);
            // Both controls are found by id inside the inflated view, so the layout must contain
            // CancelButton and textview_msg.
            _orderTypeViewCancelButton = _view.FindViewById<Button>(Resource.Id.CancelButton);
            _orderTypeViewCancelButton.Text = Translate.cancel;
            var messageTextview = _view.FindViewById<TextView>(Resource.Id.textview_msg);
            messageTextview.Text = Translate.please_select_order_type;

            return _view;
        }

        private void DialogOnCancelEvent(object sender, EventArgs eventArgs)
        {
            // A dialog cancel maps to CancelCommand, not to a close command.
            ViewModel.CancelCommand.Execute();
        }
    }
}
