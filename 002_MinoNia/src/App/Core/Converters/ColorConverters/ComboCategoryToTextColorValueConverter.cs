/*
 * Maps true to the accent colour (109,170,179), which MenuStateToColorValueConverter uses for an
 * active section. False gives dark grey (63,64,63).
 */
using System;
using System.Drawing;
using System.Globalization;
using MvvmCross.Plugin.Color;

namespace MinoNia.App.Core.Converters.ColorConverters
{
    public class ComboCategoryToTextColorValueConverter : MvxColorValueConverter<bool>
    {
        protected override Color Convert(bool value, object parameter, CultureInfo culture)
        {
            return value ? Color.FromArgb(109, 170, 179) : Color.FromArgb(63, 64, 63);
        }
    }
}
