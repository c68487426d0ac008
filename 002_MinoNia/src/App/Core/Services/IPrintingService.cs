/*
 * Prints text with a code page either to an IP address and port or on the Bluetooth printer.
 */
namespace MinoNia.App.Core.Services
{
    public interface IPrintingService
    {
        void PrintByIp(string ip, int port, string text, int codePage);
        void PrintOnBluetoothPrinter(string text, int codePage);
    }
}
