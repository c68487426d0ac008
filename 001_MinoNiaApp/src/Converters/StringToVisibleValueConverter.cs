/*
 * Gives Visible only for a null or empty string and Collapsed for anything else, so " " collapses.
 * SearchQueryToVisibleValueConverter follows the same rule.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;
using MvvmCross.Plugin.Visibility;
using MvvmCross.UI;

namespace MinoNia.App.Converters
{
    public class StringToVisibleValueConverter : MvxBaseVisibilityValueConverter<string>
    {
        protected override MvxVisibility Convert(string value, object parameter, CultureInfo culture)
        {
            if (!string.IsNullOrEmpty(value)) return MvxVisibility.Collapsed;
            return MvxVisibility.Visible;
        }
    }
}
