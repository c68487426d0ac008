/*
 * Turns an order item status into a lower-cased translated word for its kitchen progress: on
 * kitchen, preparing, ready or served.
 */
using System;
using System.Globalization;
using MinoNia.App.Core.Resources;
using MinoNia.Shared.Enums;
using MvvmCross.Converters;

namespace MinoNia.App.Converters
{
    public class OrderItemStatusToTextConverter : MvxValueConverter<OrderItemStatusInternal, string>
    {
        protected override  string Convert(
            OrderItemStatusInternal value, Type targetType, object parameter, CultureInfo culture)
        {
            // Statuses are matched one by one, so a new enum value needs its own case here to get
            // a label.
            switch (value)
            {
                case OrderItemStatusInternal.PrintedNotCooking:
                    // ToLower uses the current culture, so each resource text is lower-cased by
                    // the device language's rules.
                    return Translate.on_kitchen.ToLower();
                case OrderItemStatusInternal.CookingStarted:
                    return Translate.preparing.ToLower();
                case OrderItemStatusInternal.CookingCompleted:
                    return Translate.ready.ToLower();
                case OrderItemStatusInternal.Served:
                    return Translate.served.ToLower();
                // Added and any other status give an empty label.
                default:
                    return string.Empty;
            }
        }
    }
}
