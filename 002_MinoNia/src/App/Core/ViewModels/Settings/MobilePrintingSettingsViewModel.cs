/*
 * Lets the user turn mobile printing on or off, set characters per line, pick a paired Bluetooth
 * printer and run a test print. Initialize loads stored settings and fills the device list when
 * Bluetooth is on; a Bluetooth state subscription rebuilds the list whenever Bluetooth turns on or
 * off; picking a device connects to it; and closing writes the mode and line width back to
 * platform settings, keeping the other stored fields. The subscription lives from construction
 * until ViewDestroy disposes its token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Domain.Messages;
using MinoNia.App.Core.PlatformSpecific;
using MinoNia.App.Core.Services;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels.Bluetooth;
using MinoNia.App.Core.ViewModels.VmItems;
using Microsoft.AppCenter.Crashes;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Serilog;
using Resources = MinoNia.App.Core.Resources;

namespace MinoNia.App.Core.ViewModels.Settings
{
    public class MobilePrintingSettingsViewModel : BaseViewModel
    {
        private readonly IBluetoothService _bluetoothService;

        private readonly IMvxMessenger _messenger;

        private readonly IPrintingService _printingService;

        private readonly IPlatformSpecificSettings _settings;

        private string _chartersPerLine;

        private IMvxCommand _closeCommand;

        private MvxObservableCollection<MobilePrinterItemViewModel> _devices;

        private bool _hasDevices;

        private bool _isModeEnabled;

        private string _modeSwitchTitle;

        private IMvxAsyncCommand _testPrintCommand;

        /// <summary>
        /// Holding the token keeps the messenger subscription alive; ViewDestroy disposes and
        /// clears it.
        /// </summary>
        private MvxSubscriptionToken _tokenBluetoothStateChanged;

        public MobilePrintingSettingsViewModel()
        {
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _settings = Mvx.IoCProvider.Resolve<IPlatformSpecificSettings>();
            _bluetoothService = Mvx.IoCProvider.Resolve<IBluetoothService>();
            _printingService = Mvx.IoCProvider.Resolve<IPrintingService>();
            // Subscribed in the constructor so state changes reach this view model even before
            // Initialize runs.
            _tokenBluetoothStateChanged = _messenger.Subscribe<BluetoothStateChangedMessage>(OnBluetoothStateChanged);
        }

        public IMvxCommand SelectDeviceCommand =>
            new MvxCommand<MobilePrinterItemViewModel>(DoSelectedPrinter);

        public string ModeSwitchTitle
        {
            get => _modeSwitchTitle;
            set => SetProperty(ref _modeSwitchTitle, value);
        }

        public MvxObservableCollection<MobilePrinterItemViewModel> Devices
        {
            get => _devices;
            set => SetProperty(ref _devices, value);
        }

        public bool HasDevices
        {
            get => _hasDevices;
            set => SetProperty(ref _hasDevices, value);
        }

        /// <summary>
        /// Every assignment, including the one made from stored settings in Initialize, updates the
        /// switch title and asks the service to enable Bluetooth if it is off; turning the mode off
        /// also closes the keyboard.
        /// </summary>
        public bool IsModeEnabled
        {
            get => _isModeEnabled;
            set
            {
                SetProperty(ref _isModeEnabled, value);
                if (!_isModeEnabled) CloseKeyboardAction?.Invoke();
                ModeSwitchTitle = _isModeEnabled ? Resources.Translate.enable : Resources.Translate.disable;
                ValidateBluetooth();
            }
        }

        public IMvxCommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new MvxCommand(async () =>
                {
                    // Starts from stored settings so fields this screen does not edit, such as the
                    // selected printer address and name, are kept when saving; only the mode and
                    // characters per line are overwritten.
                    MobilePrinterSettings savedPrinterSettings = _settings.GetMobilePrinterSettings();
                    if (savedPrinterSettings == null)
                    {
                        savedPrinterSettings = new MobilePrinterSettings
                        {
                            ChartersPerLine = "32"
                        };
                    }

                    savedPrinterSettings.IsModeEnabled = IsModeEnabled;
                    savedPrinterSettings.ChartersPerLine = ChartersPerLine;

                    _settings.SaveMobilePrinterSettings(savedPrinterSettings);

                    CloseKeyboardAction?.Invoke();
                    await NavigationService.Close(this);
                }));
            }
        }

        public IMvxAsyncCommand TestPrintCommand
        {
            get { return _testPrintCommand ?? (_testPrintCommand = new MvxAsyncCommand(DoTestPrint)); }
        }

        public string ChartersPerLine
        {
            get => _chartersPerLine;
            set => SetProperty(ref _chartersPerLine, value);
        }

        // ReSharper disable once UnusedMember.Global
        public Action CloseKeyboardAction { get; set; }

        public override async Task Initialize()
        {
            await base.Initialize();
            // When Bluetooth is off the list is not built here; it is built later from
            // OnBluetoothStateChanged once an enabled message arrives.
            if (!_bluetoothService.IsBluetoothEnabled())
            {
                _bluetoothService.EnableBluetooth();
            }
            else
            {
                UpdateDeviceList();
            }

            MobilePrinterSettings savedPrinterSettings = _settings.GetMobilePrinterSettings();
            // With nothing stored, the defaults are 32 characters per line and mode off.
            if (savedPrinterSettings == null)
            {
                savedPrinterSettings = new MobilePrinterSettings
                {
                    ChartersPerLine = "32",
                    IsModeEnabled = false
                };
            }

            IsModeEnabled = savedPrinterSettings.IsModeEnabled;
            ChartersPerLine = savedPrinterSettings.ChartersPerLine;
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            _tokenBluetoothStateChanged?.Dispose();
            _tokenBluetoothStateChanged = null;
            base.ViewDestroy(viewFinishing);
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public async void UpdateDeviceList()
        {
            // Rebuilds the list from the bonded devices, numbering items from 0 in the order the
            // service returns them; the stored printer is marked selected only when both its
            // address and name are stored and its address matches a device, after which a
            // connection attempt upgrades its text to selected and connected. Runs as async void,
            // so callers do not wait for the connection.
            var list = new List<MobilePrinterItemViewModel>();
            int id = 0;
            foreach (BluetoothDevice device in _bluetoothService.GetBoundedDevices())
            {
                var mobilePrinterItemViewModel = new MobilePrinterItemViewModel(device, id);
                list.Add(mobilePrinterItemViewModel);
                id++;
            }

            // A fresh collection replaces the old one, so earlier selection flags are dropped.
            Devices = new MvxObservableCollection<MobilePrinterItemViewModel>(list);

            MobilePrinterSettings savedPrinterSettings = _settings.GetMobilePrinterSettings();
            if (savedPrinterSettings != null && !string.IsNullOrEmpty(savedPrinterSettings.SelectedAddress) &&
                !string.IsNullOrEmpty(savedPrinterSettings.SelectedName))
            {
                MobilePrinterItemViewModel selectedDevice =
                    Devices.FirstOrDefault(model => model.BluetoothDevice.Address == savedPrinterSettings.SelectedAddress);
                if (selectedDevice != null)
                {
                    selectedDevice.IsSelected = true;
                    selectedDevice.SelectedText = Resources.Translate.selected;
                    bool isConnected = await _bluetoothService.CheckAndConnect(selectedDevice.BluetoothDevice.Address);
                    if (isConnected)
                    {
                        selectedDevice.SelectedText = Resources.Translate.selected_and_connected;
                    }
                }
            }

            // Set only after the connection attempt finishes; false when the list is empty.
            HasDevices = Devices?.Count > 0;
        }

        /// <summary>
        /// Prints only when the mode is on and a printer address and name are stored; otherwise it
        /// returns silently. Bluetooth being off or the printer not ready gives an alert, and any
        /// exception is reported to App Center, logged and shown with its message.
        /// </summary>
        private async Task DoTestPrint()
        {
            try
            {
                MobilePrinterSettings savedPrinterSettings = _settings.GetMobilePrinterSettings();
                if (savedPrinterSettings != null && IsModeEnabled &&
                    !string.IsNullOrEmpty(savedPrinterSettings.SelectedAddress) &&
                    !string.IsNullOrEmpty(savedPrinterSettings.SelectedName))
                {
                    if (_bluetoothService.IsBluetoothEnabled() && _bluetoothService.IsReadyToPrint())
                    {
                        // The test line carries the stored printer name and address.
                        _printingService.PrintOnBluetoothPrinter(
                            "Тест:" + savedPrinterSettings.SelectedName + "(" +
                            savedPrinterSettings.SelectedAddress + "),CP:7", 7);
                    }
                    else
                    {
                        await ShowAlert(Resources.Translate.mobile_printer_unavailable_for_printing);
                    }
                }
            }
            catch(Exception e)
            {
                Crashes.TrackError(e);
                Log.Error(e, "[MobilePrint:DoTestPrint]");
                await ShowAlert(Resources.Translate.mobile_printer_unavailable_for_printing + " Reason: " + e.Message);
            }
        }

        private void OnBluetoothStateChanged(BluetoothStateChangedMessage bluetoothStateChangedMessage)
        {
            // Both turning off and turning on rebuild the list; any other message is ignored.
            if (bluetoothStateChangedMessage.Disabled)
            {
                UpdateDeviceList();
            }

            if (bluetoothStateChangedMessage.Enabled)
            {
                UpdateDeviceList();
            }
        }

        private async void DoSelectedPrinter(MobilePrinterItemViewModel item)
        {
            // Connects first; the null-conditional passes a null address when the item has no
            // device.
            bool isConnected = await _bluetoothService.CheckAndConnect(item.BluetoothDevice?.Address);
            // All selections are cleared before the result is checked, so a failed connection
            // leaves no printer marked.
            foreach (MobilePrinterItemViewModel mobilePrinterItemViewModel in Devices)
            {
                mobilePrinterItemViewModel.IsSelected = false;
            }

            if (isConnected)
            {
                item.IsSelected = true;
                item.SelectedText = Resources.Translate.selected_and_connected;
                await ShowAlert(Resources.Translate.mobile_printer_status,
                    Resources.Translate.you_successfully_connected + " " + item.BluetoothDevice?.Name);
            }
            else
            {
                await ShowAlert(Resources.Translate.failed_to_connect_to + " " + item.BluetoothDevice?.Name);
            }
        }

        /// <summary>
        /// Only asks the service to enable Bluetooth and does not refresh the list itself.
        /// </summary>
        private void ValidateBluetooth()
        {
            if (!_bluetoothService.IsBluetoothEnabled())
            {
                _bluetoothService.EnableBluetooth();
            }
        }
    }
}
