/*
 * Picks a colour from a collection of guest items. It gives light grey (224,224,224) when at least
 * one guest has IsSelected set, and pale yellow (255,255,138) otherwise.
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
    public class ActiveGuestsToColorValueConverter : MvxColorValueConverter<ObservableCollection<OrderGuestItemVm>>
    {
        /// <summary>
        /// Any stops at the first selected guest. An empty collection has no selected guest, so it
        /// yields the yellow.
        /// </summary>
        protected override Color Convert(ObservableCollection<OrderGuestItemVm> value, object parameter, CultureInfo culture)
            => value.Any(guest => guest.IsSelected) ? Color.FromArgb(224, 224, 224) : Color.FromArgb(255, 255, 138);
    }
}
