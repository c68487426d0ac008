/*
 * Holds an address, a port and an SSID, all as strings.
 */
namespace MinoNia.App.Core.Domain
{
    public class SettingsScanObject
    {
        public string Address { get; set; }

        public string Port { get; set; }

        public string Ssid { get; set; }
    }
}
