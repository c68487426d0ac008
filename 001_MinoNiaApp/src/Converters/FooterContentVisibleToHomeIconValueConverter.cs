/*
 * Picks a drawable resource name for the footer icon. True gives the home icon name and false
 * gives the add-circle icon name.
 */
using MvvmCross.Converters;
using System;

namespace MinoNia.App.Converters
{
    public class FooterContentVisibleToHomeIconValueConverter : MvxValueConverter<bool, string>
    {
        protected override string Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value)
                return "round_home_black_24";
            return "round_add_circle_black_24";
        }
    }
}
