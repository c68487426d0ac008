/*
 * Maps a bool to a colour: true gives mid grey (117,117,117) and false a paler grey (200,200,200).
 */
using System;
using System.Drawing;
using System.Globalization;
using MvvmCross.Plugin.Color;

namespace MinoNia.App.Core.Converters.ColorConverters
{
    public class ClickableActionToColorValueConverter : MvxColorValueConverter<bool>
    {
        protected override Color Convert(bool value, object parameter, CultureInfo culture)
          => value ? Color.FromArgb(117, 117, 117) : Color.FromArgb(200, 200, 200);
    }
}
