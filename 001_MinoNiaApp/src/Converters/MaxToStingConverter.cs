/*
 * Formats an int as the translated Translate.masx label, a colon and the number with no space
 * between. For example, 3 gives label:3.
 */
using System;
using System.Globalization;
using MinoNia.App.Core.Resources;
using MvvmCross.Converters;

namespace MinoNia.App.Converters
{
    public class MaxToStingConverter:MvxValueConverter<int,string>
    {
        protected override string Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            return $"{Translate.masx}:{value}";
        }
    }
}
