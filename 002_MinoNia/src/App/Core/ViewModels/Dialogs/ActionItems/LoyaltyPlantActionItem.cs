/*
 * LoyaltyPlant action: it closes the sheet, saves the order and, on success, reloads the order and
 * opens CheckinPage to scan a QR code. The scan callback pops back to OrderPage and shows
 * progress. It then posts the code, the order id and the selected guest's id to the plugin
 * endpoint with a seven-second timeout. An accepted response shows its message as a toast on
 * Android or as an alert elsewhere. A failed request or a rejected response shows an error alert.
 * Progress is then hidden and the order is reloaded. Save failures are reported as in the other
 * action items.
 */
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.Infrastructure;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Services;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.Shared.Dto;
using MvvmCross;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using Serilog;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MinoNia.App.Core.ViewModels.Dialogs.ActionItems
{
    public class LoyaltyPlantActionItem : BaseActionItem
    {
        #region Fields
        /// <summary>
        /// Both services are resolved from the container in the constructor.
        /// </summary>
        private readonly IToastService _toastService;
        private readonly IDeviceService _deviceService;
        #endregion
        #region Properties
        protected override string AppCenterPropertyName => "LoyaltyPlant";
        #endregion
        #region Constructors
        /// <summary>
        /// The title is a fixed text, not a translated resource. The item is clickable only while
        /// the guest bill has not been printed.
        /// </summary>
        public LoyaltyPlantActionItem(Actions context)
            : base(context, "LoyaltyPlant", "logo_lp", !context.OrderPage.GuestBillPrinted)
        {
            _toastService = Mvx.IoCProvider.Resolve<IToastService>();
            _deviceService = Mvx.IoCProvider.Resolve<IDeviceService>();
        }
        #endregion
        #region Overriden methods
        protected override async Task ButtonAction()
        {
            await TryCloseActions().ConfigureAwait(false);
            await DoLoyaltyPlanActions().ConfigureAwait(false);
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Gives translated loyalty-specific text for GatewayTimeout and BadGateway; any other code
        /// falls back to its generic human text.
        /// </summary>
        static string ConvertToLpError(MessageCode messageCode)
        {
            if (messageCode == MessageCode.GatewayTimeout)
            {
                return Translate.loyalty_plant_gatewayTimeout;
            }
            else if (messageCode == MessageCode.BadGateway)
            {
                return Translate.loyalty_plant_badGateway;
            }
            else
            {
                return messageCode.ToHumanText();
            }
        }

        /// <summary>
        /// Marks a rejection message from the response as coming from LoyaltyPlant.
        /// </summary>
        static string ConvertToLpError(string text)
        {
            return "LoyaltyPlant: " + text;
        }

        async Task DoLoyaltyPlanActions()
        {
            var (code, errorText) = await OrderPage.SaveOrderOnBraratro(false);

            switch (code)
            {
                case MessageCode.Ok:
                    await OrderPage.LoadOrder(true);
                    // The async lambda is passed as a void Action<string>, so it runs as async
                    // void and the page that calls it cannot wait for the request.
                    await NavigationService.Navigate<CheckinPage, Action<string>>(async (scannedValue) =>
                    {
                        // Pops back to OrderPage first, so the progress indicator and the result
                        // appear over the order page.
                        await NavigationService.ChangePresentation(new MvxPopPresentationHint(typeof(OrderPage), false));

                        OrderPage.ShowProgress();
                        // The delay starts before the request and is awaited after it, so progress
                        // stays visible for at least 1.2 seconds. For example, a reply in 300 ms
                        // still waits about 900 ms more, while a reply after 2 s does not wait at
                        // all.
                        var waiting = Task.Delay(1200).ConfigureAwait(false);

                        var request = new LoyaltyPlantRequest
                        {
                            QrCode = scannedValue,
                            OrderId = OrderPage.CurrentOrder.Id,
                            ClientId = OrderPage.Guests.First(x => x.IsSelected).Id
                        };

                        var (status, lpResponse) = await new PluginHttpContext()
                            .Strategy<JsonStrategy>()
                            .Post<LoyaltyPlantResponse>("external/loyaltyplant/quickresponsecode", request,
                            timeout: TimeSpan.FromSeconds(7))
                            .ConfigureAwait(false);

                        await waiting;
                        // On a non-Ok status, lpResponse is not read; only the status is turned
                        // into text.
                        if(status != MessageCode.Ok)
                        {
                            await ShowAlert(ConvertToLpError(status));
                        }
                        else if (lpResponse.Accepted)
                        {
                            // Android gets a long toast; every other platform gets a titled alert.
                            if (DeviceInfo.Platform == DevicePlatform.Android)
                            {
                               _toastService.ShowLong(lpResponse.Message);                               
                            }
                            else
                            {
                                await ShowAlert("LoyaltyPlant", lpResponse.Message);
                            }
                        }
                        else
                        {
                            await ShowAlert(ConvertToLpError(lpResponse.Message));
                        }

                        OrderPage.HideProgress();
                        // Reloads after the request, so the page shows the order as it stands once
                        // the loyalty call is done.
                        await OrderPage.LoadOrder(true).ConfigureAwait(false);
                    }).ConfigureAwait(false);
                    break;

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
