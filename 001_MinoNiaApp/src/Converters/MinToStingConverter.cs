/*
 * Formats an int as the translated Translate.min label, a colon and the number with no space
 * between. For example, 5 gives label:5.
 */
using System;
using System.Globalization;
using MinoNia.App.Core.Resources;
using MvvmCross.Converters;

namespace MinoNia.App.Converters
{
    public class MinToStingConverter:MvxValueConverter<int,string>
    {
        protected override string Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            return $"{Translate.min}:{value}";
        }
    }
}
