/*
 * Maps a bool to a background colour. True gives mid grey (158,158,158) and false near-white
 * (245,245,245), so the true state is the darker one.
 */
using System;
using System.Drawing;
using System.Globalization;
using MvvmCross.Plugin.Color;

namespace MinoNia.App.Core.Converters.ColorConverters
{
    public class GuestIsSelectedToBackgroundColorValueConverter : MvxColorValueConverter<bool>
    {
        protected override Color Convert(bool value, object parameter, CultureInfo culture)
            => value ? Color.FromArgb(158, 158, 158) : Color.FromArgb(245, 245, 245);
    }
}
