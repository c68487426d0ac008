/*
 * True only for strictly positive decimals. Zero and negative amounts such as 0.00 or -1 give
 * false.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace MinoNia.App.Converters
{
    public class DecimalToVisibleValueConverter:MvxValueConverter<decimal, bool>
    {
        protected override bool Convert(decimal value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value > 0)
                return true;
            return false;
        }
    }
}
