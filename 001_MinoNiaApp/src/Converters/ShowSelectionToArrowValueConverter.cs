/*
 * Picks an arrow name for a selection control from a bool: false gives the down-arrow name, true
 * gives the up-arrow name.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace MinoNia.App.Converters
{
    public class ShowSelectionToArrowValueConverter : MvxValueConverter<bool, string>
    {
        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value
                ? "ic_spinner_arrow_down"
                : "ic_spinner_arrow_up";
        }
    }
}
