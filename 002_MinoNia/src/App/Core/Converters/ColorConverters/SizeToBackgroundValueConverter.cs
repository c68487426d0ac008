/*
 * Maps a bool to a background colour: true gives Color.White and false light grey (230,230,230).
 * The Modifier and IsUiEnabled background converters return this same pair.
 */
using System;
using System.Drawing;
using MinoNia.App.Core.Domain;
using MvvmCross.Plugin.Color;
using System.Globalization;

namespace MinoNia.App.Core.Converters.ColorConverters
{
    public class SizeToBackgroundValueConverter : MvxColorValueConverter<bool>
    {
        protected override Color Convert(bool value, object parameter, CultureInfo culture)
        {
            return value ? Color.White : Color.FromArgb(230, 230, 230);
        }
    }
}
