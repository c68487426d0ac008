/*
 * Holds the chosen mobile printer's address and name, its characters-per-line value as text, and a
 * mode switch.
 */
namespace MinoNia.App.Core.Domain
{
    public class MobilePrinterSettings
    {
        public string SelectedAddress { get; set; }
        public string SelectedName { get; set; }
        public string ChartersPerLine { get; set; }
        public bool IsModeEnabled { get; set; }
    }
}
