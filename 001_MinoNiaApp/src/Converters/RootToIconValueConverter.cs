/*
 * Chooses an icon resource name from an int. Any positive value gives the navigate-before arrow;
 * zero or a negative value gives the expand-more arrow.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace MinoNia.App.Converters
{
    public class RootToIconValueConverter : MvxValueConverter<int, string>
    {
        protected override string Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value > 0)
                return "round_navigate_before_black_36";
            return "round_expand_more_black_36";
        }
    }
}
