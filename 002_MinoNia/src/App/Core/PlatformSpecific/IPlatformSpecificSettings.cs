/*
 * Declares a per-platform settings store: a printer address, saving and reading
 * MobilePrinterSettings, and keyed string and int values.
 */
using MinoNia.App.Core.Domain;

namespace MinoNia.App.Core.PlatformSpecific
{
    public interface IPlatformSpecificSettings
    {
        string GetPrinterAddress();
        void SaveMobilePrinterSettings(MobilePrinterSettings settings);
        MobilePrinterSettings GetMobilePrinterSettings();

        void ChangeStringValue(string key, string value);
        string LoadStringValue(string key);

        void ChangeIntValue(string key, int value);
    }
}
