/*
 * Maps true to near-black (27,27,27). False gives the pale grey (200,200,200) that
 * ClickableActionToColorValueConverter also returns for false.
 */
using System;
using System.Drawing;
using System.Globalization;
using MvvmCross.Plugin.Color;

namespace MinoNia.App.Core.Converters.ColorConverters
{
    public class ClickableToColorForMainStringValueConverter : MvxColorValueConverter<bool>
    {
        protected override Color Convert(bool value, object parameter, CultureInfo culture)
            => value ? Color.FromArgb(27, 27, 27) : Color.FromArgb(200, 200, 200);
    }
}
