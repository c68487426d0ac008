/*
 * Drives the connection setup screen, where a plugin address and port come either from a scanned
 * QR payload or from manual entry. Scanned JSON goes through TryToParseQrAsJson into Address, Port
 * and Ssid, and every Address or Port change recomputes ValidAddress. The save command and outside
 * callers both end in TryToConnect, which normalizes the address, requests terminal info from the
 * plugin, saves it with TerminalConnection and then navigates on, or shows an alert.
 * InManuallyMode switches the button text and the keyboard through actions that the view must
 * assign before toggling for them to run.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Domain.Models;
using MinoNia.App.Core.Infrastructure;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Services;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.Shared.Dto;
using Microsoft.AppCenter.Crashes;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Presenters.Hints;
using Newtonsoft.Json;
using Serilog;

namespace MinoNia.App.Core.ViewModels.Pages
{
    public class QuickSettingsPage : BaseViewModel, IProgressBarViewModel
    {
        public readonly IDeviceService DeviceInfo;
        /// <summary>
        /// Every connection attempt goes through this context, whose Get&lt;TerminalInfo&gt; yields
        /// a MessageCode together with the terminal info.
        /// </summary>
        private readonly IPluginHttpContext _pluginContext = new PluginHttpContext().Strategy<ProtobufStrategy>();
        public QuickSettingsPage(IDeviceService deviceService)
        {
            // Runs the setter's QR-mode branch, so ModeButtonText starts as the manual-entry
            // prompt; the keyboard actions are still null here, so nothing is invoked.
            InManuallyMode = false;
            DeviceInfo = deviceService;
            // Default port; because Address is still null, UpdateValidAddress leaves ValidAddress
            // false.
            Port = "8105";
        }

        public Action HideKeyboardAction { get; set; }
        public Action ShowKeyboardAction { get; set; }
        public string Address
        {
            get => _address;
            set
            {
                SetProperty(ref _address, value);
                // Recomputed on every edit so ValidAddress tracks both fields; for example,
                // Address "host" with the default port gives true.
                UpdateValidAddress();
            }
        }

        public string Port
        {
            get => _port;
            set
            {
                SetProperty(ref _port, value);
                // Setting the port to blank, for example "  ", makes ValidAddress false even when
                // Address is filled.
                UpdateValidAddress();
            }
        }

        public string ModeButtonText
        {
            get => _modeButtonText;
            set => SetProperty(ref _modeButtonText, value);
        }

        public string QrTitle
        {
            get => _qrTitle;
            set => SetProperty(ref _qrTitle, value);
        }

        /// <summary>
        /// A plain property with no change notification; it is only carried from a parsed QR
        /// payload into the settings object that NextButton builds.
        /// </summary>
        public string Ssid { get; set; }

        public bool ValidAddress
        {
            get
            {
                return _validAddress;
            }
            set
            {
                SetProperty(ref _validAddress, value);
            }
        }

        public bool InManuallyMode
        {
            get => _inManuallyMode;
            // The button text and keyboard change before the new value is stored, and the text
            // names the mode the user can switch to: manual mode offers the QR code, and QR mode
            // offers manual entry.
            set
            {
                if (value)
                {
                    ModeButtonText = Translate.qr_code;
                    ShowKeyboardAction?.Invoke();
                }
                else
                {
                    ModeButtonText = Translate.enter_settings_manually;
                    HideKeyboardAction?.Invoke();
                }

                SetProperty(ref _inManuallyMode, value);
            }
        }

        public IMvxAsyncCommand ChangeModeCommand
            => _changeModeCommand ?? (_changeModeCommand = new MvxAsyncCommand(DoChangeMode));

        public IMvxAsyncCommand SaveSettingsCommand
            => _saveSettingsCommand ?? (_saveSettingsCommand = new MvxAsyncCommand(NextButton));

        public bool Entered
        {
            get => _entered;
            set
            {
                // Assigns and raises the notification unconditionally, so setting the same value
                // again still notifies bindings; a true value changes QrTitle only while in QR
                // mode.
                _entered = value;
                if (_entered && !InManuallyMode)
                {
                    QrTitle = Translate.code_successfully_read;
                }
                
                RaisePropertyChanged(() => Entered);
            }
        }

        /// <summary>
        /// Accepts JSON such as {"Address":"host","Port":"8105"} only when both fields are
        /// non-blank, and copies the values unnormalized, leaving cleanup to TryToConnect. On
        /// failure, ValidAddress and Entered are reset to false, and settings is either the partly
        /// filled object or null when deserialization throws.
        /// </summary>
        public bool TryToParseQrAsJson(string settingsJsonQr, out SettingsScanObject settings)
        {
            try
            {
                settings = JsonConvert.DeserializeObject<SettingsScanObject>(settingsJsonQr);
                if (settings != null && !string.IsNullOrEmpty(settings?.Address) && !string.IsNullOrWhiteSpace(settings?.Address) 
                                     && !string.IsNullOrEmpty(settings?.Port) && !string.IsNullOrWhiteSpace(settings?.Port))
                {
                    ValidAddress = true;
                    Address = settings.Address;
                    Port = settings.Port;
                    Ssid = settings.Ssid;
                    return true;
                }
                
                ValidAddress = false;
                Entered = false;
                return false;
            }
            catch
            {
                settings = null;
                ValidAddress = false;
                Entered = false;
                return false;
            }
        }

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

        public Task<bool> TryToConnect(SettingsScanObject settings)
        {
            return TryToConnect(GetClearAddressAndPort(settings));
        }

        public async Task<bool> TryToConnect((string address, string port) credentials)
        {
            // These checks sit outside the try block, so they throw to the caller before any
            // progress is shown: the address must contain "http" and the port must be non-blank.
            if (string.IsNullOrWhiteSpace(credentials.address) || !credentials.address.Contains("http"))
            {
                throw new System.ArgumentException(credentials.address);
            }

            if (string.IsNullOrWhiteSpace(credentials.port))
            {
                throw new System.ArgumentException(credentials.port);
            }
            
            Log.Information("[Setup:ConnectToOrganization] - Trying to connect to " + credentials.address + ":" + credentials.port + ".");
            ShowProgress();
            
            try
            {
                // Started before the request and awaited only on success, so navigation happens no
                // sooner than one second after the attempt began, even if the plugin answers at
                // once.
                var waiting = Task.Delay(1000);
                // Address, colon, port and the path are joined into one URI, so a combination that
                // doesn't parse raises the UriFormatException handled below.
                var (result, terminalInfo) = await _pluginContext.Get<TerminalInfo>(new Uri(credentials.address + ":" + credentials.port + "/api/op/getTerminalInfo")).ConfigureAwait(false);
                if (result is MessageCode.Ok)
                {
                    // The saved key is the same address:port string used for the request, stored
                    // together with the returned terminal info.
                    TerminalConnection.Save(credentials.address + ":" + credentials.port, terminalInfo);
                    Log.Information("[CheckConnectionPage] - Terminal info saved.");
                    
                    await waiting.ConfigureAwait(false);
                    await NavigationService.Navigate<ConnectedToOrganizationPage, string>(Translate.you_successfully_connected + " " + terminalInfo.RestaurantName + ":" + terminalInfo.TerminalsGroupName + "\r\n\r\n" + Translate.connection_settings_saved);
                    return true;
                }
                else
                {
                    if (result != MessageCode.Ok)
                    {
                        await ShowAlert(result).ConfigureAwait(false);
                    }
                }
            }
            catch(UriFormatException ex)
            {
                // The alert quotes the normalized address that failed to form a valid URI.
                Log.Warning(ex, "[QuickSettingsPage:TryToConnect]");
                Crashes.TrackError(ex);
                await ShowAlert(string.Format(Translate.invalid_plugin_address, credentials.address));
            }
            catch (Exception e)
            {
                Log.Error(e, nameof(QuickSettingsPage) + ":" + nameof(TryToConnect));
                Crashes.TrackError(e);
                await ShowAlert(Translate.mc_undefined_error);
            }
            finally
            {
                // Runs on every path, so the progress bar is hidden after navigation or after the
                // alert has been awaited.
                HideProgress();
            }
            
            return false;
        }
        
        /// <summary>
        /// ValidAddress ends true only when both Port and Address are non-whitespace; every other
        /// case leaves it false.
        /// </summary>
        private void UpdateValidAddress()
        {
            if (string.IsNullOrWhiteSpace(Port))
            {
                ValidAddress = false;
            }

            if (!string.IsNullOrWhiteSpace(Port) && !string.IsNullOrWhiteSpace(Address))
            {
                ValidAddress = true;
                return;
            }

            ValidAddress = false;
        }

        private Task NextButton()
        {
            HideKeyboardAction?.Invoke();
            // Goes through the SettingsScanObject overload so manual input gets the same
            // normalization as a scanned code.
            return TryToConnect(new SettingsScanObject {Address = Address, Port = Port, Ssid = Ssid});
        }

        private Task DoChangeMode()
        {
            // Run on the main thread, as the property setter's keyboard actions touch the view.
            return Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(() => InManuallyMode = !InManuallyMode);
        }

        private static (string,string) GetClearAddressAndPort(SettingsScanObject settings)
        {
            var address = RemoveAllWhiteSpaces(settings.Address.ToLower());
            if (!address.Contains("http"))
            {
                address = $"http://{address}";
            }

            var port = RemoveAllWhiteSpaces(settings.Port);
            
            return (address, port);
        }
        
        private static string RemoveAllWhiteSpaces(string input)
        {
            return new string(input.ToCharArray().Where(c => !Char.IsWhiteSpace(c)).ToArray());
        }
        
        private string _address;
        private bool _entered;
        private bool _inManuallyMode;
        private bool _validAddress;
        private bool _isProgressVisible;
        private IMvxAsyncCommand _changeModeCommand;
        private IMvxAsyncCommand _saveSettingsCommand;
        private IMvxAsyncCommand _backPopToRoot;
        private string _modeButtonText;
        private string _port;
        private string _qrTitle;
        
        public IMvxAsyncCommand BackPopToRoot
            => _backPopToRoot ?? (_backPopToRoot = new MvxAsyncCommand(PopToRoot));

        private Task PopToRoot()
        {
            // Asks the presenter to pop back to the root of the navigation stack.
            return NavigationService.ChangePresentation(new MvxPopToRootPresentationHint(true));
        }
    }
}
