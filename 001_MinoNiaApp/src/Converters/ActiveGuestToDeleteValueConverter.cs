/*
 * Turns a bool binding value into one of two name strings for a delete control: false gives the
 * unactive name, true gives the active one.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace MinoNia.App.Converters
{
    public class ActiveGuestToDeleteValueConverter : MvxValueConverter<bool, string>
    {
        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value
                ? "ic_delete_guest_unactive"
                : "ic_delete_guest_active";
        }
    }
}
