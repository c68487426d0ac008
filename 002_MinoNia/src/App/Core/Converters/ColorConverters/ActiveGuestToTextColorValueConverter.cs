/*
 * Maps a bool to a text colour: true gives white (255,255,255) and false gives black (0,0,0). Both
 * are fully opaque.
 */
using System;
using System.Drawing;
using System.Globalization;
using MvvmCross.Plugin.Color;

namespace MinoNia.App.Core.Converters.ColorConverters
{
    public class ActiveGuestToTextColorValueConverter : MvxColorValueConverter<bool>
    {
        protected override Color Convert(bool value, object parameter, CultureInfo culture)
            => value ? Color.FromArgb(255, 255, 255) : Color.FromArgb(0, 0, 0);
    }
}
