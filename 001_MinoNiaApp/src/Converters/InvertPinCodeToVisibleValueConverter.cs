/*
 * Shows a view only while a pin-code string is empty, which inverts the usual text-to-visibility
 * mapping.
 */
using System;
using System.Globalization;
using MvvmCross.Plugin.Visibility;
using MvvmCross.UI;

namespace MinoNia.App.Converters
{
    public class InvertPinCodeToVisibleValueConverter : MvxBaseVisibilityValueConverter<string>
    {
        protected override MvxVisibility Convert(string value, object parameter, CultureInfo culture)
        {
            // Null and empty both yield Visible; any other text, even one space, collapses the
            // view.
            return !string.IsNullOrEmpty(value)
                ? MvxVisibility.Collapsed
                : MvxVisibility.Visible;
        }
    }
}
