/*
 * Compares only with Added, so every other status gives true, including any enum value that has no
 * case here.
 */
using System;
using MinoNia.Shared.Enums;
using MvvmCross.Converters;
using System.Globalization;
namespace MinoNia.App.Converters
{
    /// <summary>
    /// Hidden only for items not yet sent (status Added).
    /// </summary>
    public class OrderItemStatusToVisibilityValueConverter: MvxValueConverter<OrderItemStatusInternal,bool>
    {
        protected override bool Convert(OrderItemStatusInternal value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value == OrderItemStatusInternal.Added)
                return false;
            return true;
            
        }
    }
}
