/*
 * Holds one Bluetooth device's address, display name and pairing flag.
 */
namespace MinoNia.App.Core.Domain
{
    public class BluetoothDevice
    {
        public string Address { get; set; }
        public string Name { get; set; }
        public bool IsPair { get; set; }
    }
}
