/*
 * Gives Visible for a null or empty query and Collapsed otherwise, so the view leaves the layout
 * once anything, even a space, is entered.
 */
using MvvmCross.Plugin.Visibility;
using MvvmCross.UI;
using System;
using System.Globalization;

namespace MinoNia.App.Converters
{
    public class SearchQueryToVisibleValueConverter : MvxBaseVisibilityValueConverter<string>
    {
        protected override MvxVisibility Convert(string value, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value)) return MvxVisibility.Visible;
            return MvxVisibility.Collapsed;
        }
    }
}
