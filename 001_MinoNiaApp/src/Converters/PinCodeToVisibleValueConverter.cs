/*
 * Gives Visible when the PIN string has any characters, and Hidden when it is null or empty.
 * Hidden is used rather than Collapsed.
 */
using System;
using MvvmCross.UI;
using MvvmCross.Plugin.Visibility;
using System.Globalization;

namespace MinoNia.App.Converters
{
    public class PinCodeToVisibleValueConverter : MvxBaseVisibilityValueConverter<string>
    {
        protected override MvxVisibility Convert(string value, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value)) return MvxVisibility.Hidden;
            return MvxVisibility.Visible;
        }
    }
}
