/*
 * Visible only when the modifier's Amount is positive and ShowDeleteButton is null. Any set
 * ShowDeleteButton, true or false, gives false, as does a zero or negative amount.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;
using MinoNia.App.Core.ViewModels.VmItems;

namespace MinoNia.App.Converters
{
    public class ModifierAmountToVisibleConverter : MvxValueConverter<ModifierFixedItemVm, bool>
    {
        protected override bool Convert(ModifierFixedItemVm value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.Amount > 0)
            {
                if(!value.ShowDeleteButton.HasValue)
                    return true;
            }
            
            return false;
        }
    }
}
