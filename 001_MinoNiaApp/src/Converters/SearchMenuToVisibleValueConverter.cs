/*
 * True when the bound string is null or empty. Whitespace-only text counts as typed and gives
 * false.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace MinoNia.App.Converters
{
    public class SearchMenuToVisibleValueConverter : MvxValueConverter<string, bool>
    {
        protected override bool Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
