/*
 * Picks the amount icon name from the item status. Items still in Added get ic_amout_dec, and
 * every other status gets ic_plus_amount, so only unsent items show the first icon.
 */
using System;
using MinoNia.Shared.Enums;
using MvvmCross.Converters;
using System.Globalization;

namespace MinoNia.App.Converters
{
     public class StatusToAmountIconValueConverter:MvxValueConverter<OrderItemStatusInternal, string>
     {
         protected override string Convert(OrderItemStatusInternal value, Type targetType, object parameter, CultureInfo culture)
         {
             if(value == OrderItemStatusInternal.Added)
                 return "ic_amout_dec";
             return "ic_plus_amount";
         }
     }
}
