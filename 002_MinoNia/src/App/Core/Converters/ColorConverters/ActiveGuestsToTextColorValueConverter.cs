/*
 * Uses the same IsSelected test as ActiveGuestsToColorValueConverter to pick a text colour. It
 * gives black (0,0,0) when any guest is selected and white (255,255,255) otherwise, including for
 * an empty collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using MinoNia.App.Core.ViewModels.VmItems;
using MvvmCross.Plugin.Color;

namespace MinoNia.App.Core.Converters.ColorConverters
{
    public class ActiveGuestsToTextColorValueConverter : MvxColorValueConverter<ObservableCollection<OrderGuestItemVm>>
    {
        protected override Color Convert(ObservableCollection<OrderGuestItemVm> value, object parameter, CultureInfo culture)
            => value.Any(guest => guest.IsSelected) ? Color.FromArgb(0, 0, 0) : Color.FromArgb(255, 255, 255);
    }
}
