/*
 * Feeds the size of an observable collection of guest view models to an int-typed binding target.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using MinoNia.App.Core.ViewModels.VmItems;
using MvvmCross.Converters;

namespace MinoNia.App.Converters
{
    public class GuestsToNumColumsValueConverter : MvxValueConverter<ObservableCollection<OrderGuestItemVm>, int>
    {
        protected override int Convert(ObservableCollection<OrderGuestItemVm> value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // The result is simply the collection's Count, so three guests in the collection give
            // 3.
            return value.Count;
        }
    }
}
