/*
 * Handles the service-print action. When the user's configuration calls for it, the order type is
 * asked for first. Newly added items are then flagged as printed and the order is saved, with the
 * user offered a retry on failure. The action subscribes to the order page's PropertyChanged when
 * pressed so it can close itself while progress is shown, and it unsubscribes when the view is
 * destroyed.
 */
#nullable enable
using System.ComponentModel;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using MinoNia.Shared.Enums;
using MinoNia.App.Core.Resources;
using MvvmCross.ViewModels;
using MinoNia.Shared.Dto;

namespace MinoNia.App.Core.ViewModels.Dialogs.ActionItems
{
    public class PrintActionItem : BaseActionItem
    {
        protected override string AppCenterPropertyName => "Service print";

        /// <summary>
        /// The last base argument is true only while the guest bill has not been printed.
        /// </summary>
        public PrintActionItem(Actions context)
            : base(context, Translate.print, "round_print_gray_24", !context.OrderPage.GuestBillPrinted)
        {
        }

        protected override void Context_ViewDestroyed()
        {
            OrderPage.PropertyChanged -= OrderPage_PropertyChanged;
        }

        private async void OrderPage_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(OrderPage.IsProgressVisible) && OrderPage.IsProgressVisible)
                await TryCloseActions();
        }

        protected override async Task ButtonAction()
        {
            OrderPage.PropertyChanged += OrderPage_PropertyChanged;

            // Cancelling the order-type page returns null, which ends the action without flagging
            // items or saving.
            if (IsOrderTypeNeeded && _repository.CurrentUser.Configuration.OrderTypeRequirement ==
                OrderTypeRequirement.OnServicePrint)
            {
                await TryCloseActions();

                var orderType = await NavigationService.Navigate<OrderTypesPage, string, OrderTypeDto>("Service print");

                if (orderType == null)
                    return;

                OrderPage.CurrentOrder.OrderType = orderType;

                ScheduleToPrintItemsOnSave();
                await SaveExitOrder().ConfigureAwait(false);
            }
            else
            {
                ScheduleToPrintItemsOnSave();
                await SaveExitOrder().ConfigureAwait(false);
            }
        }

        private void ScheduleToPrintItemsOnSave()
        {
            foreach (var guest in OrderPage.Guests)
            {
                foreach (var orderItem in guest.Items)
                {
                    // Only items still in Added status are flagged, so items sent earlier keep
                    // their Printed value.
                    if (orderItem.Status == OrderItemStatusInternal.Added)
                        orderItem.Printed = true;
                }
            }
        }

        private async Task SaveExitOrder()
        {
            bool? repeat;

            do
            {
                // Reset on each pass. A successful save leaves it null, so the loop ends right
                // after returning to the root page.
                repeat = null;

                var(result, errorText) = await OrderPage.SaveOrderOnBraratro(false);

                if (result == MessageCode.Ok)
                {
                    PopToRootPage();
                }
                else
                {
                    await TryCloseActions();

                    // Plugin errors show the plugin's own text, while other codes show the message
                    // for the code. A dialog answer of true saves again, false ends the loop and
                    // returns to the root page, and null ends without navigating.
                    if (result == MessageCode.ErrorFromPlugin)
                        repeat = await OrderPage.HideProgressShowBottomDialog(errorText);
                    else
                        repeat = await OrderPage.HideProgressShowBottomDialog(result);
                }
            } while (repeat.HasValue && repeat.Value);

            if (repeat.HasValue && !repeat.Value)
                PopToRootPage();
        }
    }
}
