/*
 * True for any nonzero int, negative values included. For example, -3 gives true and 0 gives
 * false.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace MinoNia.App.Converters
{
    public class IntToVisibleConverter : MvxValueConverter<int, bool>
    {
        protected override bool Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != 0;
        }
    }
}
