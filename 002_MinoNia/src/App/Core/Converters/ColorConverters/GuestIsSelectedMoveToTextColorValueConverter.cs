/*
 * Turns a bool into a text colour. True gives a near-white tint (255,231,234) and false a darker
 * blue-grey (96,125,139).
 */
using System;
using System.Drawing;
using System.Globalization;
using MvvmCross.Plugin.Color;

namespace MinoNia.App.Core.Converters.ColorConverters
{
    public class GuestIsSelectedMoveToTextColorValueConverter : MvxColorValueConverter<bool>
    {
        protected override Color Convert(bool value, object parameter, CultureInfo culture)
            => value ? Color.FromArgb(255, 231, 234) : Color.FromArgb(96, 125, 139);
    }
}
