/*
 * Declares Bluetooth printing. It covers an asynchronous connect by address, printing text with a
 * code page, a readiness check, GetBoundedDevices, cleanup, and turning the adapter on or off.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;

namespace MinoNia.App.Core.Services
{
    public interface IBluetoothService
    {
        Task<bool> CheckAndConnect(string address);
        bool PrintCheque(string text, int codePage);
        bool IsReadyToPrint();
        List<BluetoothDevice> GetBoundedDevices();
        void CleanConnection();
        void DisableBluetooth();
        void EnableBluetooth();
        bool IsBluetoothEnabled();
    }
}
