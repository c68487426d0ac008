/*
 * Picks the text colour for an order line from its OrderItemStatusInternal. Added gives
 * (40,105,155), and PrintedNotCooking and CookingStarted share near-black (27,27,27).
 * CookingCompleted gives (63,157,71) and Served a faded grey (160,160,160).
 */
using System;
using System.Drawing;
using MinoNia.Shared.Enums;
using MvvmCross.Plugin.Color;
using System.Globalization;

namespace MinoNia.App.Core.Converters.ColorConverters
{
    public class OrderItemStatusToTextColorValueConverter : MvxColorValueConverter<OrderItemStatusInternal>
    {
        protected override Color Convert(OrderItemStatusInternal value, object parameter, CultureInfo culture)
        {
            // A value outside the five members, such as an int cast to the enum, falls to the
            // discard arm and gets the Added colour.
            return value switch
            {
                OrderItemStatusInternal.Added => Color.FromArgb(40, 105, 155),
                OrderItemStatusInternal.PrintedNotCooking => Color.FromArgb(27, 27, 27),
                OrderItemStatusInternal.CookingStarted => Color.FromArgb(27, 27, 27),
                OrderItemStatusInternal.CookingCompleted => Color.FromArgb(63, 157, 71),
                OrderItemStatusInternal.Served => Color.FromArgb(160, 160, 160),
                _ => Color.FromArgb(40, 105, 155)
            };
        }
    }
}
