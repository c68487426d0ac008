/*
 * Stores app settings in Xamarin.Essentials Preferences: plain string and int values by key, a
 * network printer address assembled from three stored parts, and the Bluetooth printer settings
 * kept as one JSON string.
 */
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.PlatformSpecific;
using MinoNia.App.Core.Services;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace MinoNia.App.PlatformSpecific
{
    public class AndroidSettings : IPlatformSpecificSettings
    {
        public string GetPrinterAddress()
        {
            var printerIp = Preferences.Get(SettingsHelper.PRINT_IP, string.Empty).Trim();
            var printerPort = Preferences.Get(SettingsHelper.PRINT_PORT, string.Empty).Trim();
            var charPerLine = Preferences.Get(SettingsHelper.CHAR_PER_LINE, string.Empty).Trim();
            // For example, ip "a", port "9100" and chars "32" give "a:9100:32". An empty ip gives
            // "" whatever the other two hold.
            return !printerIp.Equals(string.Empty) ? $"{printerIp}:{printerPort}:{charPerLine}" : "";
        }

        public void SaveMobilePrinterSettings(MobilePrinterSettings settings)
        {
            Preferences.Set(SettingsHelper.BT_PRINTER_SETTINGS, JsonConvert.SerializeObject(settings));
        }

        public MobilePrinterSettings GetMobilePrinterSettings()
        {
            var printerSettings = Preferences.Get(SettingsHelper.BT_PRINTER_SETTINGS, string.Empty);

            // When nothing has been saved, the empty string deserializes to null, and
            // CheckAndConnect replaces that with a default.
            return JsonConvert.DeserializeObject<MobilePrinterSettings>(printerSettings);
        }

        public string LoadStringValue(string key)
        {
            return Preferences.Get(key, string.Empty);
        }

        public void ChangeIntValue(string key, int value)
        {
            Preferences.Set(key, value);
        }

        public void ChangeStringValue(string key, string value)
        {
            ChangeValue(key, value);
        }

        private void ChangeValue(string key, string value)
        {
            Preferences.Set(key, value);
        }
    }
}
