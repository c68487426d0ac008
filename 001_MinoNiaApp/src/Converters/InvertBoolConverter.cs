/*
 * Returns the negation of the bound boolean, for bindings that need the opposite of a view-model
 * flag.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace MinoNia.App.Converters
{
    public class InvertBoolConverter : MvxValueConverter<bool, bool>
    {
        protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }
    }
}
