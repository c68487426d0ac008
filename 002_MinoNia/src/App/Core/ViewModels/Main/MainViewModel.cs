/*
 * Backs the main screen after login. It shows the waiter's name, opens the settings, mobile
 * printer settings and diagnostic pages, logs the user off and reconnects a configured Bluetooth
 * printer. All services except push notifications are resolved from the IoC container in the
 * constructor, and the Bluetooth service is resolved only on Android.
 */
using System;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain.Abstractions;
using MinoNia.App.Core.PlatformSpecific;
using MinoNia.App.Core.Services;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Core.ViewModels.Settings;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Serilog;
using Xamarin.Essentials;

namespace MinoNia.App.Core.ViewModels.Main
{
    public class MainViewModel : BaseViewModel
    {
        private readonly IBluetoothService _bluetoothService;
        private readonly IPlatformSpecificSettings _settings;
        public readonly IMvxMessenger _messenger;
        private string _username;
        private IMvxAsyncCommand _logoffCommand;

        public IPushNotifications PushNotifications { get; }

        public RepositoryService Repository { get; }

        public MainViewModel(IPushNotifications pushNotifications)
        {
            PushNotifications = pushNotifications;
            Repository = Mvx.IoCProvider.Resolve<RepositoryService>();
            _settings = Mvx.IoCProvider.Resolve<IPlatformSpecificSettings>();
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

            // Yields null when the repository or the current user is missing.
            Username = Repository?.CurrentUser?.Waiter.Name;

            if (DeviceInfo.Platform == DevicePlatform.Android) _bluetoothService = Mvx.IoCProvider.Resolve<IBluetoothService>();
        }

        public string Username
        {
            get => _username;
            set => SetProperty(ref _username, value);
        }

        public IMvxAsyncCommand LogoffCommand => _logoffCommand ?? (_logoffCommand = new MvxAsyncCommand(DoLogoffCommand));

        public MvxCommand ShowDiagnosticCommand => new MvxCommand(DoShowDiagnostic);

        public MvxCommand ShowMobilePrinterSettingsCommand => new MvxCommand(DoShowMobilePrinterSettings);

        public MvxCommand ShowSettingsCommand => new MvxCommand(DoShowSettings);

        private async void DoShowSettings()
        {
            await NavigationService.Navigate<SettingsPage>();
        }

        private async void DoShowMobilePrinterSettings()
        {
            await NavigationService.Navigate<MobilePrintingSettingsViewModel>();
        }

        private async void DoShowDiagnostic()
        {
            await NavigationService.Navigate<DiagnosticPage>();
        }

        private async Task DoLogoffCommand()
        {
            Log.Information("[Logout] - Logout button clicked.");

            // On Android the main view is closed first. Then, on every platform, the waiter is
            // unsubscribed from push notifications, which must happen before ClearCurrentUser
            // because it reads CurrentUser.Waiter.
            if (DeviceInfo.Platform == DevicePlatform.Android) await NavigationService.Close(this);

            PushNotifications.Unsubscribe(Repository.CurrentUser.Waiter);
            Repository.ClearCurrentUser();
        }

        /// <summary>
        /// Connects only when mobile printer mode is enabled and both a device address and a name
        /// are saved. It relies on _bluetoothService, which is resolved only on Android.
        /// </summary>
        public void CheckBluetoothPrinterConnection()
        {
            var settings = _settings.GetMobilePrinterSettings();

            if (settings != null && settings.IsModeEnabled && !string.IsNullOrEmpty(settings.SelectedAddress) && !string.IsNullOrEmpty(settings.SelectedName))
            {
                _bluetoothService.CheckAndConnect(settings.SelectedAddress);
            }
        }
    }
}
