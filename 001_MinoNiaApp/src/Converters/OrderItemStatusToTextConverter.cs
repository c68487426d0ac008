using System;
using System.Globalization;
using MinoNia.App.Core.Resources;
using MinoNia.Shared.Enums;
using MvvmCross.Converters;

namespace MinoNia.App.Converters
{
    /// <summary>
    /// Maps an item status to its lower-case translated label.
    /// </summary>
    public class OrderItemStatusToTextConverter : MvxValueConverter<OrderItemStatusInternal, string>
    {
        protected override  string Convert(
            OrderItemStatusInternal value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case OrderItemStatusInternal.OnKitchen:
                    return Translate.on_kitchen.ToLower();
                case OrderItemStatusInternal.Cooking:
                    return Translate.preparing.ToLower();
                case OrderItemStatusInternal.Ready:
                    return Translate.ready.ToLower();
                case OrderItemStatusInternal.Served:
                    return Translate.served.ToLower();
                // None and any other status give an empty label.
                default:
                    return string.Empty;
            }
        }
    }
}
