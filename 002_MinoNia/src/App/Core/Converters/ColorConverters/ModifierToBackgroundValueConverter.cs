/*
 * Maps a bool to a background colour: true gives Color.White and false light grey (230,230,230).
 * This is the same pair as IsUiEnabledToBackgroundColorValueConverter.
 */
using System;
using System.Drawing;
using MvvmCross.Plugin.Color;
using System.Globalization;

namespace MinoNia.App.Core.Converters.ColorConverters
{
    public class ModifierToBackgroundValueConverter : MvxColorValueConverter<bool>
    {
        protected override Color Convert(bool value, object parameter, CultureInfo culture)
        {
            return value ? Color.White : Color.FromArgb(230, 230, 230);
        }
    }
}
