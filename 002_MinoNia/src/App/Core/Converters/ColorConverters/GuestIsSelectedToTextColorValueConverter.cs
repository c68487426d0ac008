/*
 * Maps a bool to a text colour. True gives Color.White, which is opaque (255,255,255), and false
 * gives dark grey (89,89,89).
 */
using System;
using System.Drawing;
using System.Globalization;
using MvvmCross.Plugin.Color;

namespace MinoNia.App.Core.Converters.ColorConverters
{
    public class GuestIsSelectedToTextColorValueConverter : MvxColorValueConverter<bool>
    {
        protected override Color Convert(bool value, object parameter, CultureInfo culture)
            => value ? Color.White : Color.FromArgb(89, 89, 89);
    }
}
