/*
 * True only when the string equals the translated show_all_accounts text exactly. The ==
 * comparison is ordinal and case-sensitive, so any other text gives false.
 */
using MinoNia.App.Core.Resources;
using MvvmCross.Converters;

using System;
using System.Globalization;

namespace MinoNia.App.Converters
{
    public class ShowHideTextToVisibleValueConverter :MvxValueConverter<string, bool>
    {
        protected override bool Convert(string @string, Type targetType, object parameter, CultureInfo culture)
        {
            if (@string == Translate.show_all_accounts)
                return true;
            return false;
        }
    }
}
