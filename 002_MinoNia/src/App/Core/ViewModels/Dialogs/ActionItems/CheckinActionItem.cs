/*
 * Check-in action: it closes the sheet, saves the order and, on success, reloads the order and
 * opens guest details. If the order already has clients, guest info opens directly. Otherwise
 * CheckinPage opens with a callback that opens guest info for the scanned value. Plugin errors
 * show the plugin's text, and other failure codes show the code.
 */
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Core.Resources;
using System;
using System.Linq;
using System.Threading.Tasks;
using MinoNia.App.Core.Extensions;

namespace MinoNia.App.Core.ViewModels.Dialogs.ActionItems
{
    public class CheckinActionItem : BaseActionItem
    {
        #region Constructors
        /// <summary>
        /// The item is clickable only while the guest bill has not been printed.
        /// </summary>
        public CheckinActionItem(Actions context)
            : base(context, Translate.checkin_name, "round_how_to_reg_white_24", !context.OrderPage.GuestBillPrinted)
        { }
        #endregion
        protected override string AppCenterPropertyName => "Check-in";
        #region Methods
        protected override async Task ButtonAction()
        {
            // The sheet is closed before the save, so it is gone even if the save fails. The bool
            // result is not used.
            await TryCloseActions().ConfigureAwait(false);
            await SaveCheckinOrder().ConfigureAwait(false);
        }

        async Task SaveCheckinOrder()
        {
            var (code, errorText) = await OrderPage.SaveOrderOnBraratro(false);

            switch (code)
            {
                case MessageCode.Ok:
                    await OrderPage.LoadOrder(true).ConfigureAwait(false);
                    // Reloads first, so this check sees the clients as saved, not the clients that
                    // were in the order before the save.
                    if (OrderPage.CurrentOrder.Clients.Any())
                    {
                        await NavigationService.Navigate<GuestInfoPage, GuestInfoPage.Params>(
                            new GuestInfoPage.Params(OrderPage, _repository.CurrentUser.Waiter.Pin));
                    }
                    else
                    {
                        // CheckinPage receives a void Action<string>, so the Task returned by the
                        // inner Navigate call is dropped and nothing waits for it.
                        await NavigationService.Navigate<CheckinPage, Action<string>>((scannedValue) =>
                            NavigationService.Navigate<GuestInfoPage, GuestInfoPage.Params>(
                                new GuestInfoPage.Params(scannedValue, OrderPage, _repository.CurrentUser.Waiter.Pin)));
                    }

                    break;

                // ErrorFromPlugin carries its own message in errorText; every other non-Ok code is
                // passed as the code itself.
                case MessageCode.ErrorFromPlugin:
                    await OrderPage.HideProgressShowAlert(errorText);
                    break;

                default:
                    await OrderPage.HideProgressShowAlert(code);
                    break;
            }
        }
        #endregion
    }
}
