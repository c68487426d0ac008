/*
 * Picks the text colour for an order summary from OrderStatusVisual. Each of the seven members
 * from AllProductsPrinted to Free gets its own fixed colour. The printed (27,27,27), not printed
 * (40,105,155) and completed (63,157,71) colours match OrderItemStatusToTextColorValueConverter.
 */
using System;
using System.Drawing;
using MinoNia.Shared.Enums;
using MvvmCross.Plugin.Color;
using System.Globalization;

namespace MinoNia.App.Core.Converters.ColorConverters
{
    public class OrderShortStatusToTextColorValueConverter : MvxColorValueConverter<OrderStatusVisual>
    {
        protected override Color Convert(OrderStatusVisual value, object parameter, CultureInfo culture)
        {
            // IsTakenToCooking, IsPrintedOnBar and any undefined value are not listed, so they
            // fall to the discard arm and get Color.White.
            return value switch
            {
                OrderStatusVisual.AllProductsPrinted => Color.FromArgb(27, 27, 27),
                OrderStatusVisual.HasNotPrintedProducts => Color.FromArgb(40, 105, 155),
                OrderStatusVisual.HasCompletedProducts => Color.FromArgb(63, 157, 71),
                OrderStatusVisual.AllProductsServed => Color.FromArgb(100, 100, 100),
                OrderStatusVisual.AwaitPayment => Color.FromArgb(156, 28, 33),
                OrderStatusVisual.Prepaid => Color.FromArgb(3, 128, 82),
                OrderStatusVisual.Free => Color.Black,
                _ => Color.White
            };
        }
    }
}
