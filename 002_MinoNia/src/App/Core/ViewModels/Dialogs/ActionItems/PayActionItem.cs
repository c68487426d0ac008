/*
 * Payment action: it asks for an order type when one is needed, closes the sheet and saves the
 * order. On success it reloads the order and opens PaymentsPage with the OrderPage. Failed saves
 * show the plugin's text or the code in an alert.
 */
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.Shared.Dto;
using MinoNia.Shared.Enums;
using System.Threading.Tasks;

namespace MinoNia.App.Core.ViewModels.Dialogs.ActionItems
{
    public class PayActionItem : BaseActionItem
    {
        /// <summary>
        /// The item is clickable while the order is in any status other than Closed.
        /// </summary>
        public PayActionItem(Actions context)
            : base(
                context,
                Translate.payment,
                "round_account_balance_wallet_black_24",
                context.OrderPage.CurrentOrder.Status != OrderStatusInternal.Closed)
        {
        }

        protected override string AppCenterPropertyName => "Pay";

        protected override async Task ButtonAction()
        {
            // Both branches close the sheet before they navigate. In this branch the sheet closes
            // before the order type page opens.
            if (IsOrderTypeNeeded)
            {
                await TryCloseActions();
                var selectedOrderType = await NavigationService.Navigate<OrderTypesPage, string, OrderTypeDto>("Pay");

                // A null result means no type was chosen, and then the order is neither saved nor
                // paid.
                if (selectedOrderType == null)
                    return;

                OrderPage.CurrentOrder.OrderType = selectedOrderType;
                await DoPay().ConfigureAwait(false);
            }
            else
            {
                await TryCloseActions().ConfigureAwait(false);
                await DoPay().ConfigureAwait(false);
            }
        }

        async Task DoPay()
        {
            var (code, errorText) = await OrderPage.SaveOrderOnBraratro(false);

            switch (code)
            {
                case MessageCode.Ok:
                    // Reloads so that PaymentsPage works on the saved order state.
                    await OrderPage.LoadOrder(true).ConfigureAwait(false);
                    await NavigationService.Navigate<PaymentsPage, OrderPage>(OrderPage);
                    break;

                case MessageCode.ErrorFromPlugin:
                    await OrderPage.HideProgressShowAlert(errorText);
                    break;

                default:
                    await OrderPage.HideProgressShowAlert(code);
                    break;
            }
        }
    }
}
