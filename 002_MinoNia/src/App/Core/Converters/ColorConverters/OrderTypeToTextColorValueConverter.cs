/*
 * Maps a bool to a text colour. True gives mid grey (118,118,118) and false a lighter grey
 * (204,204,204), so false looks dimmed.
 */
using System;
using System.Drawing;
using System.Globalization;
using MvvmCross.Plugin.Color;

namespace MinoNia.App.Core.Converters.ColorConverters
{
    public class OrderTypeToTextColorValueConverter : MvxColorValueConverter<bool>
    {
        protected override Color Convert(bool value, object parameter, CultureInfo culture)
        {
            return value ? Color.FromArgb(118, 118, 118) : Color.FromArgb(204, 204, 204);
        }
    }
}
