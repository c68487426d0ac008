// Stand-ins for the Android-bound services of the app (device, toast, Bluetooth printer): a
// console has no Android ID, toast or Bluetooth adapter.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Domain.Messages;
using MinoNia.App.Core.Domain.NetworkPrinting;
using MinoNia.App.Core.PlatformSpecific;
using MinoNia.App.Core.Services;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Serilog;

namespace MinoNia.ConsoleHost
{
    /// <summary>The device: a stable id of this machine, and no camera.</summary>
    public class ConsoleDeviceService : IDeviceService
    {
        public string DeviceId { get; } = File.Exists("/etc/machine-id")
            ? File.ReadAllText("/etc/machine-id").Trim()
            : Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName)))[..16].ToLowerInvariant();
        public bool HaveCamera => false;
        public int OrderItemModifiersCharCount => 26;
        public bool HaveCameraPermissions => false;
        public void RequestCameraPermissions(object context, int requestCode) { }
        public bool EqualsWiFiSsid(string ssid) => false;
    }

    /// <summary>A toast is a line on the console, and in the log as on the phone.</summary>
    public class ConsoleToastService : IToastService
    {
        public void ShowLong(string text)
        {
            Log.Information($"[WaiterMessage:Toast] - {text}");
            Console.WriteLine($"[toast] {text}");
        }
    }

    /// <summary>
    /// One paired virtual printer. What it prints, the ESC/POS bytes a real one would get,
    /// goes to a file.
    /// </summary>
    public class VirtualBluetoothService : IBluetoothService
    {
        public const string Address = "00:11:22:33:44:55";
        public const string Name = "Virtual printer";

        private readonly string _file;
        private bool _enabled = true;
        private bool _connected;

        public VirtualBluetoothService(string file) => _file = file;

        public Task<bool> CheckAndConnect(string address)
        {
            _connected = _enabled && address == Address;
            if (_connected)
            {
                // As on the phone, the first connection stores the printer with 32 characters a line.
                var settings = Mvx.IoCProvider.Resolve<IPlatformSpecificSettings>();
                var printerSettings = settings.GetMobilePrinterSettings() ?? new MobilePrinterSettings { ChartersPerLine = "32" };
                printerSettings.SelectedAddress = Address;
                printerSettings.SelectedName = Name;
                settings.SaveMobilePrinterSettings(printerSettings);
            }
            return Task.FromResult(_connected);
        }

        public bool PrintCheque(string text, int codePage)
        {
            if (!IsReadyToPrint()) return false;
            using var printer = new FileStream(_file, FileMode.Append);
            foreach (var bytes in new[] { EscPosCommand.InitializePrinter, EscPosCommand.CP866(codePage), EscPosCommand.LineFeed,
                         CP866.GetBytes(text), EscPosCommand.LineFeed, EscPosCommand.CutPaper })
                printer.Write(bytes);
            return true;
        }

        public bool IsReadyToPrint() => _enabled && _connected;

        public List<BluetoothDevice> GetBoundedDevices() =>
            _enabled ? new List<BluetoothDevice> { new BluetoothDevice { Address = Address, Name = Name, IsPair = true } } : new List<BluetoothDevice>();

        public void CleanConnection() => _connected = false;

        public void DisableBluetooth() => Switch(false);

        public void EnableBluetooth() => Switch(true);

        public bool IsBluetoothEnabled() => _enabled;

        private void Switch(bool enabled)
        {
            _enabled = enabled;
            if (!enabled) _connected = false;
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new BluetoothStateChangedMessage(this) { Enabled = enabled, Disabled = !enabled });
        }
    }
}
