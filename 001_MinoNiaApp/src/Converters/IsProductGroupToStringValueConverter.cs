/*
 * Shows product groups in upper case and other menu items with their name unchanged. ToUpper
 * follows the current culture's casing rules.
 */
using System;
using System.Globalization;
using MinoNia.App.Core.ViewModels.VmItems;
using MvvmCross.Converters;

namespace MinoNia.App.Converters
{
    public class IsProductGroupToStringValueConverter:MvxValueConverter<MenuItemVm,string>
    {
        protected override string Convert(MenuItemVm value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value.IsProductGroup)
                return value.Name;

            return value.Name.ToUpper();
        }
    }
}
