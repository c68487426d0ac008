/*
 * Maps a bool to a background colour: true gives Color.White and false light grey (230,230,230).
 * The Modifier and Size background converters return this same pair.
 */
using System;
using System.Drawing;
using System.Globalization;
using MvvmCross.Plugin.Color;

namespace MinoNia.App.Core.Converters.ColorConverters
{
    public class IsUiEnabledToBackgroundColorValueConverter : MvxColorValueConverter<bool>
    {
        protected override Color Convert(bool value, object parameter, CultureInfo culture)
            => value ? Color.White : Color.FromArgb(230, 230, 230);
    }
}
