/*
 * Maps a string to a text colour. Null or empty gives Color.Black, and any other text, even
 * whitespace only, gives grey (145,145,145).
 */
using System;
using System.Drawing;
using System.Globalization;
using MvvmCross.Plugin.Color;

namespace MinoNia.App.Core.Converters.ColorConverters
{
    public class RemainingAmountToTextColorValueConverter : MvxColorValueConverter<string>
    {
        protected override Color Convert(string value, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value) ? Color.Black : Color.FromArgb(145, 145, 145);
        }
    }
}
