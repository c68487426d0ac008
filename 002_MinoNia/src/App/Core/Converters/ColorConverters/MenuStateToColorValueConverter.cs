/*
 * Colours a menu tab by checking the current MenuStates value against the binding parameter, which
 * names a tab. The accent (109,170,179) is returned when the parameter is a member's name and
 * equals the current state. It is also returned when the parameter is "AllQuickMenu" and the state
 * is any of the three quick sections. Collapsed, ActionsSection, a mismatch or a missing parameter
 * all get grey (117,117,117).
 */
using System;
using System.Drawing;
using System.Globalization;
using MinoNia.App.Core.Domain;
using MvvmCross.Plugin.Color;

namespace MinoNia.App.Core.Converters.ColorConverters
{
    public class MenuStateToColorValueConverter : MvxColorValueConverter<MenuStates>
    {
        protected override Color Convert(MenuStates value, object parameter, CultureInfo culture)
        {
            // A parameter that is not a string becomes null here, so no check matches and the grey
            // default applies.
            var param = parameter as string;

            if (param == nameof(MenuStates.MainSection) && MenuStates.MainSection == value) return Color.FromArgb(109, 170, 179);
            if (param == nameof(MenuStates.SearchSection) && MenuStates.SearchSection == value) return Color.FromArgb(109, 170, 179);
            if (param == nameof(MenuStates.QuickFirstSection) && MenuStates.QuickFirstSection == value) return Color.FromArgb(109, 170, 179);
            if (param == nameof(MenuStates.QuickSecondSection) && MenuStates.QuickSecondSection == value) return Color.FromArgb(109, 170, 179);
            if (param == nameof(MenuStates.QuickThirdSection) && MenuStates.QuickThirdSection == value) return Color.FromArgb(109, 170, 179);
            if (param == nameof(MenuStates.ComboSection) && MenuStates.ComboSection == value) return Color.FromArgb(109, 170, 179);
            // For example, parameter "AllQuickMenu" with state QuickSecondSection fails every
            // named check above and gets the accent from these lines.
            if (param == "AllQuickMenu" && MenuStates.QuickFirstSection == value) return Color.FromArgb(109, 170, 179);
            if (param == "AllQuickMenu" && MenuStates.QuickSecondSection == value) return Color.FromArgb(109, 170, 179);
            if (param == "AllQuickMenu" && MenuStates.QuickThirdSection == value) return Color.FromArgb(109, 170, 179);

            return Color.FromArgb(117, 117, 117);
        }
    }
}
