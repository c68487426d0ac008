/*
 * Signs a waiter in by PIN. It shows a progress flag, asks the server over HTTP with protobuf to
 * authenticate the PIN together with this device's Id, and on success stores the authorized user
 * in the shared repository, refreshes the menu and navigates to the scanner or orders page. A
 * non-OK transport code, a wrong PIN, an unknown status, a closed work shift or a thrown exception
 * each end in an alert and a log entry. The progress flag is cleared both after the result is
 * handled and in the exception handler.
 */
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Domain.Factories;
using MinoNia.App.Core.Infrastructure;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Services;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.Shared;
using MinoNia.Shared.Dto;
using MinoNia.Shared.Enums;
using Microsoft.AppCenter.Crashes;
using Serilog;
using System;
using System.Threading.Tasks;

namespace MinoNia.App.Core.ViewModels.Abstractions
{
    public abstract class AbstractAuthorizeFront : BaseViewModel, IProgressBarViewModel
    {
        private readonly IDeviceService _deviceService;
        private readonly RepositoryService _repository;

        /// <summary>
        /// Backs IsProgressVisible; SetProperty raises change notification only when the value
        /// actually changes.
        /// </summary>
        private bool _isProgressVisible;

        public bool IsProgressVisible
        {
            get => _isProgressVisible;
            set => SetProperty(ref _isProgressVisible, value);
        }

        public void HideProgress()
        {
            IsProgressVisible = false;
        }

        public void ShowProgress()
        {
            IsProgressVisible = true;
        }

        public AbstractAuthorizeFront(RepositoryService repository, IDeviceService deviceService)
        {
            _repository = repository;
            _deviceService = deviceService;
        }

        public async Task Authorize(string pin)
        {
            try
            {
                Log.Information("WaiterLogin");

                ShowProgress();
                await Task.Delay(500);
                (MessageCode code, AuthenticateResult result) = await new PluginHttpContext()
                    .Strategy<ProtobufStrategy>()
                    .Get<AuthenticateResult>($"op/authenticatebypin/{pin}/{_deviceService.DeviceId}", cancellationToken: default, timeout: TimeSpan.FromSeconds(5)).ConfigureAwait(false);

                // The transport code is checked first, and the result is read only when the call
                // itself succeeded.
                if (code == MessageCode.Ok)
                {
                    switch (result.Status)
                    {
                        case AuthenticateStatus.Success:
                            // A valid PIN is still refused while no work shift is open, and
                            // CurrentUser is left unchanged in that case.
                            if (!result.IsSessionOpen)
                            {
                                await ShowAlert(Translate.work_shift_is_not_open + "\n" + Translate.please_open_work_shift).ConfigureAwait(false);
                                Log.Warning("WaiterLogin failed: Work shift is not open");
                            }
                            else
                            {
                                // CurrentUser must be set first, because the logging and analytics
                                // lines below read it.
                                _repository.CurrentUser = AuthorizedWaiterFactory.Create(result);
                                Log.Information($"WaiterLogin success. Waiter '{_repository.CurrentUser.Waiter.Name}', Id '{_repository.CurrentUser.Waiter.Id}', Restaurant '{_repository.CurrentUser.Waiter.Restaurant.Name}'");
                                Log.Information("WaiterLogin - Waiter's token received.");
                                AppcenterAnalytics.TrackAndLogEvent("Logging in", "Plugin version",
                                    _repository.CurrentUser.Plugin.PluginVersion.ToString());
                                // A missing version is reported as "unknown" instead of null.
                                AppcenterAnalytics.TrackAndLogEvent("Logging in", "braratro version", _repository.CurrentUser.Plugin.BraratroVersion ?? "unknown");

                                // Awaited before navigation, so the next page opens only after the
                                // menu update finishes.
                                await _repository.UpdateMenu().ConfigureAwait(false);
                                
                                // The configuration decides the first page: the order scanner when
                                // a card is required on entry, otherwise the order list.
                                if (_repository.CurrentUser.Configuration.IsCardOnEnterEnabled)
                                {
                                    Log.Information("Card on enter enabled.");
                                    await NavigationService.Navigate<OrderScannerPage>();
                                }
                                else
                                {
                                    Log.Information("Opening orders page.");
                                    await NavigationService.Navigate<OrdersPage>();
                                }
                            }
                            break;

                        case AuthenticateStatus.Fail:
                            Log.Warning("WaiterLogin failed: PIN wrong pin.");
                            await ShowAlert(Translate.pincode_incorrect + " " + Translate.please_try_enter_your_pin_again).ConfigureAwait(false);
                            break;

                        default:
                            // Any other status is logged, tracked as a failed login and passed to
                            // the alert.
                            Log.Warning($"WaiterLogin - Status: '{result.Status}'");
                            AppcenterAnalytics.TrackEvent("Logging in", "Failed", result.Status);
                            await ShowAlert(result.Status);
                            break;
                    }
                }
                else
                {
                    // Serilog message template: the code is stored as the structured property
                    // "status".
                    Log.Warning("WaiterLogin - Status: '{status}'", code);
                    AppcenterAnalytics.TrackEvent("Logging in", "Failed", code);
                    await ShowAlert(code);
                }

                HideProgress();
            }
            catch (Exception e)
            {
                // The exception is reported to App Center Crashes and logged, and its message is
                // shown only after the progress flag is hidden.
                Crashes.TrackError(e);
                Log.Error(e, "WaiterLogin failed.");
                HideProgress();
                await ShowAlert(e.Message);
            }
        }
    }
}
