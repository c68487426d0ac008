/*
 * Picks the text colour for a table tile. Free gives Color.Black, and every other
 * OrderStatusVisual value, including undefined ones, gives Color.White.
 */
using System;
using System.Drawing;
using MinoNia.Shared.Enums;
using MinoNia.App.Core.Domain;
using MvvmCross.Plugin.Color;
using System.Globalization;

namespace MinoNia.App.Core.Converters.ColorConverters
{
    public class TableStatusToTextColorValueConverter : MvxColorValueConverter<OrderStatusVisual>
    {
        protected override Color Convert(OrderStatusVisual value, object parameter, CultureInfo culture)
        {
            return value == OrderStatusVisual.Free ? Color.Black : Color.White;
        }
    }
}
