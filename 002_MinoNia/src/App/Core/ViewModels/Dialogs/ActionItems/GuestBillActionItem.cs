/*
 * Guest-bill action: it marks newly added dishes as printed, saves the order with true, and on
 * success pops to the root page. On failure it closes the sheet and shows a bottom dialog. If an
 * order type is needed, the sheet is closed first and the chosen type is set before printing.
 * Otherwise the sheet stays open during the save, and an OrderPage PropertyChanged handler closes
 * it once progress becomes visible.
 */
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.VmItems;
using Microsoft.AppCenter.Crashes;
using Serilog;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MinoNia.App.Core.ViewModels.Dialogs.ActionItems
{
    public class GuestBillActionItem : BaseActionItem
    {
        protected override string AppCenterPropertyName => "Guest bill";
        public GuestBillActionItem(Actions context)
            : base(context, Translate.bill_chequie, "round_receipt_black_24", !context.OrderPage.GuestBillPrinted)
        {
        }

        /// <summary>
        /// Replaces the base handler and removes the OrderPage subscription added in ButtonAction
        /// when the sheet's view is destroyed.
        /// </summary>
        protected override void Context_ViewDestroyed()
        {
            OrderPage.PropertyChanged -= OrderPagePropertyChanged;
        }

        /// <summary>
        /// async void event handler. It reacts only when IsProgressVisible turns true, and repeated
        /// changes are harmless because TryCloseActions returns false after the first close.
        /// </summary>
        private async void OrderPagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(OrderPage.IsProgressVisible) && OrderPage.IsProgressVisible)
            {
                await TryCloseActions();
            }
        }

        protected override async Task ButtonAction()
        {
            if (IsOrderTypeNeeded)
            {
                await TryCloseActions();
                // The page returns null when it is left without a choice, and then nothing is
                // printed or saved.
                var selectedOrderType = await NavigationService.Navigate<OrderTypesPage, string, Shared.Dto.OrderTypeDto>
                    ("Guest bill");

                if (selectedOrderType == null)
                    return;

                OrderPage.CurrentOrder.OrderType = selectedOrderType;
                await DoPrintGuestBill().ConfigureAwait(false);
            }
            else
            {
                // Subscribes only on this branch, because here the sheet is still open when the
                // save starts.
                OrderPage.PropertyChanged += OrderPagePropertyChanged;
                await DoPrintGuestBill().ConfigureAwait(false);
            }
        }

        async Task DoPrintGuestBill()
        {
            // Runs before the save, so the saved order carries the Printed flags.
            SetCookedToPrinted();
            var (result, errorText) = await OrderPage.SaveOrderOnBraratro(true);

            if (result == MessageCode.Ok)
            {
                // Not awaited, because PopToRootPage is async void.
                PopToRootPage();
            }
            else
            {
                // The sheet may already have been closed by the progress handler, in which case
                // this call does nothing.
                await TryCloseActions();
                if (result == MessageCode.ErrorFromPlugin)
                    await OrderPage.HideProgressShowBottomDialog(errorText);
                else
                    await OrderPage.HideProgressShowBottomDialog(result);
            }
        }

        void SetCookedToPrinted()
        {
            foreach (var guest in OrderPage.Guests)
            {
                foreach (var dish in guest.Items)
                {
                    // Only items with status Added are flagged; items in any other status keep
                    // their Printed value.
                    if (dish.Status == Shared.Enums.OrderItemStatusInternal.Added)
                    {
                        dish.Printed = true;
                    }
                }
            }
        }
    }
}
