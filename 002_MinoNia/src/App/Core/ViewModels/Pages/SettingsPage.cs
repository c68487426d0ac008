/*
 * Edits the printer connection settings and also sends logs and opens language selection. The
 * constructor splits the stored printer address, colon separated as ip, port and characters per
 * line, into three editable fields. Saving writes them back through IPlatformSpecificSettings
 * under keys that depend on the platform. ViewAppearing refreshes the menu revision text from
 * RepositoryService each time the view shows. SendLogs mails logs tagged with the current user's
 * restaurant and waiter while the progress bar is visible.
 */
using System;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Services;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels.Pages;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Xamarin.Essentials;

namespace MinoNia.App.Core.ViewModels.Pages
{
    public class SettingsPage : BaseViewModel, IProgressBarViewModel
    {
        public SettingsPage(Core.PlatformSpecific.IPlatformSpecificSettings settings, RepositoryService repositoryService, IDeviceService deviceService)
        {
            _deviceService = deviceService;
            Repository = repositoryService;
            Settings = settings;
            // "host:9100:48" gives PrinterIp "host", PrinterPort "9100" and ChartersPerLine "48".
            // "host:9100" leaves ChartersPerLine empty, and "host" leaves PrinterPort null. A null
            // address leaves printerInfo null, so every length check is false and only
            // ChartersPerLine is set, to "".
            var printerInfo = Settings?.GetPrinterAddress()?.Split(':');
            if (printerInfo?.Length >= 1)
            {
                PrinterIp = Settings?.GetPrinterAddress()?.Split(':')[0];
            }

            if (printerInfo?.Length >= 2)
                PrinterPort = Settings?.GetPrinterAddress()?.Split(':')[1];
            
            if (printerInfo?.Length >= 3)
            {
                try
                {
                    ChartersPerLine = settings?.GetPrinterAddress()?.Split(':')[2];
                }
                catch{}
            }
            else
            {
                ChartersPerLine = "";
            }
        }

        public RepositoryService Repository { get; }

        public readonly Core.PlatformSpecific.IPlatformSpecificSettings Settings;

        public string MenuVersionString
        {
            get => _menuVersionString;
            set => SetProperty(ref _menuVersionString, value);
        }

        /// <summary>
        /// Apart from SendLogsCommand, the commands here are created anew on each read.
        /// </summary>
        public MvxCommand ClearPrinterSetingsCommand => new MvxCommand(ClearPrinterSetings);

        public IMvxAsyncCommand ShowLanguageSettingsCommand
            => new MvxAsyncCommand(DoShowLanguageSettings);

        public string PrinterPort
        {
            get => _printerPort;
            set => SetProperty(ref _printerPort, value);
        }

        public string PrinterIp
        {
            get => _printerIp;
            set => SetProperty(ref _printerIp, value);
        }

        public string ChartersPerLine
        {
            get => _chartersPerLine;
            set => SetProperty(ref _chartersPerLine, value);
        }

        public MvxCommand SaveSettingsCommand => new MvxCommand(DoSaveSettings);

        private string _chartersPerLine;
        private string _menuVersionString;
        private string _printerIp;
        private string _printerPort;
        private readonly IDeviceService _deviceService;

        private IMvxAsyncCommand _sendLogsCommand;
        private bool _isProgressVisible;

        public IMvxAsyncCommand SendLogsCommand => _sendLogsCommand ?? (_sendLogsCommand = new MvxAsyncCommand(SendLogs));

        private Task DoShowLanguageSettings()
        {
            return NavigationService.Navigate<SelectLanguagePage>();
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

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // With no menu loaded, both the revision and the time format as empty strings, so only
            // the labels remain; a loaded menu shows its creation time as day.month hour:minute.
            MenuVersionString = Translate.menu_version +
                                string.Format(": {0} {1} {2}", Repository.Menu?.Revision, Translate.by,
                                              Repository.Menu?.Created.ToString("dd.MM HH:mm"));
        }

        private void ClearPrinterSetings()
        {
            // Clears only the fields; nothing reaches the stored settings until
            // SaveSettingsCommand runs.
            PrinterIp = String.Empty;
            PrinterPort = String.Empty;
            ChartersPerLine = "";
        }

        private async Task SendLogs()
        {
            try
            {
                ShowProgress();
                // Reads CurrentUser.Waiter and its Restaurant, so a failure there or while sending
                // lands in the catch and shows the cant_send_logs alert.
                await LogsOperations.SendToMail(new RestoLogData
                {
                    RestoId = Repository.CurrentUser.Waiter.Restaurant.Id.ToString(),
                    RestoName = Repository.CurrentUser.Waiter.Restaurant.Name,
                    WaiterName = Repository.CurrentUser.Waiter.Name
                }).ConfigureAwait(false);
                // The success message quotes the last five characters of the device id.
                await ShowAlert(Translate.information,
                                string.Format(Translate.logs_send_sucessufully,
                                              _deviceService.DeviceId[
                                                  (_deviceService.DeviceId.Length - 5)..]));
            }
            catch
            {
                await ShowAlert(Translate.cant_send_logs);
            }
            finally
            {
                // Hides the progress bar whether sending succeeded or failed.
                HideProgress();
            }
        }

        private async void DoSaveSettings()
        {
            // On Android the values go under SettingsHelper keys and the page closes; on other
            // platforms they go under the literal preference keys and the page stays open.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                Settings?.ChangeStringValue(SettingsHelper.PRINT_IP, PrinterIp);
                Settings?.ChangeStringValue(SettingsHelper.PRINT_PORT, PrinterPort);
                Settings?.ChangeStringValue(SettingsHelper.CHAR_PER_LINE, ChartersPerLine);
                await NavigationService.Close(this);
            }
            else
            {
                Settings?.ChangeStringValue("printer_ip_preference", PrinterIp);
                Settings?.ChangeStringValue("printer_port_preference", PrinterPort);
                Settings?.ChangeStringValue("printer_width_preference", ChartersPerLine);
            }
        }
    }
}
