/*
 * Compares only against MenuPanelState.Menu, so adding other panel states needs no change here. An
 * integer cast to the enum that matches no defined member also gives true.
 */
using System;
using System.Globalization;
using MinoNia.App.Core.Domain;
using MvvmCross.Converters;

namespace MinoNia.App.Converters
{
    /// <summary>
    /// Inverted: true for every panel state except Menu.
    /// </summary>
    public class MenuPanelStateToBoolValueConverter:MvxValueConverter<MenuPanelState,bool>
    {
        protected override bool Convert(MenuPanelState value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == MenuPanelState.Menu)
                return false;
            return true;
        }
    }
}
