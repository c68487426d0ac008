/*
 * Maps a bool to a text colour: true gives (109,179,83) and false dark grey (63,63,63).
 * ProductSizeToTextColorValueConverter returns the same pair.
 */
using System;
using System.Drawing;
using MvvmCross.Plugin.Color;
using System.Globalization;

namespace MinoNia.App.Core.Converters.ColorConverters
{
    public class ModifierToTextColorValueConverter : MvxColorValueConverter<bool>
    {
        protected override Color Convert(bool value, object parameter, CultureInfo culture)
        {
            return value ? Color.FromArgb(109, 179, 83) : Color.FromArgb(63, 63, 63);
        }
    }
}
