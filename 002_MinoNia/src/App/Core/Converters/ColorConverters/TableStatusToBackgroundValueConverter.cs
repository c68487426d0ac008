/*
 * Picks the background colour for a table tile from OrderStatusVisual. It uses the same colours as
 * OrderShortStatusToTextColorValueConverter, with two differences. AllProductsServed gives
 * (160,160,160) instead of (100,100,100), and Free gives Color.White instead of black.
 */
using System;
using System.Drawing;
using MinoNia.Shared.Enums;
using MvvmCross.Plugin.Color;
using System.Globalization;

namespace MinoNia.App.Core.Converters.ColorConverters
{
    public class TableStatusToBackgroundValueConverter : MvxColorValueConverter<OrderStatusVisual>
    {
        protected override Color Convert(OrderStatusVisual value, object parameter, CultureInfo culture)
        {
            // Free and every unlisted value, such as IsTakenToCooking, end up white here. For
            // Free, TableStatusToTextColorValueConverter draws black text over this white.
            return value switch
            {
                OrderStatusVisual.AllProductsPrinted => Color.FromArgb(27, 27, 27),
                OrderStatusVisual.HasNotPrintedProducts => Color.FromArgb(40, 105, 155),
                OrderStatusVisual.HasCompletedProducts => Color.FromArgb(63, 157, 71),
                OrderStatusVisual.AllProductsServed => Color.FromArgb(160, 160, 160),
                OrderStatusVisual.AwaitPayment => Color.FromArgb(156, 28, 33),
                OrderStatusVisual.Prepaid => Color.FromArgb(3, 128, 82),
                OrderStatusVisual.Free => Color.White,
                _ => Color.White
            };
        }
    }
}
