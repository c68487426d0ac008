/*
 * Holds the string names used for printer settings: IP, port, characters per line and Bluetooth
 * printer.
 */
namespace MinoNia.App.Core.Domain
{
    public class SettingsHelper
    {
        public const string PRINT_IP = "print_ip";
        public const string PRINT_PORT = "print_port";
        public const string CHAR_PER_LINE = "char_per_line"; 
        public const string BT_PRINTER_SETTINGS = "bt_printer_settings";
    }
}
