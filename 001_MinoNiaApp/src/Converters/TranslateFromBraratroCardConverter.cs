/*
 * Returns the bound string unchanged. Null stays null, and no translation or lookup takes place.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace MinoNia.App.Converters
{
    public class TranslateFromBraratroCardConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
