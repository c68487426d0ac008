/*
 * Maps a bool to a background colour. True gives light grey (225,225,225) and false
 * Color.Transparent, whose zero alpha lets the content beneath show through.
 */
using System;
using System.Drawing;
using MvvmCross.Plugin.Color;
using System.Globalization;

namespace MinoNia.App.Core.Converters.ColorConverters
{
    public class SelectedDishBackgroundValueConverter : MvxColorValueConverter<bool>
    {
        protected override Color Convert(bool value, object parameter, CultureInfo culture)
        {
            return value ? Color.FromArgb(225, 225, 225) : Color.Transparent;
        }
    }
}
