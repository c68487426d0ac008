/*
 * Chooses the table background drawable for an order's visual status. It follows the same cases as
 * the order card converter but uses the table *_state drawables.
 */
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using MinoNia.Shared.Enums;
using MvvmCross.Converters;
using System;
using Xamarin.Essentials;

namespace MinoNia.App.Converters
{
    public class TableStatusToBackgroundColorValueConverter : MvxValueConverter<OrderStatusVisual, Drawable>
    {
        protected override Drawable Convert(OrderStatusVisual value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The seven named states map one to one. AllProductsServed and any unlisted value both
            // fall back to served_state, so a status with no case here shows as served.
            switch (value)
            {
            case OrderStatusVisual.Free:
                // ContextCompat.GetDrawable with Platform.AppContext needs only the application
                // context, not an activity.
                return ContextCompat.GetDrawable(Platform.AppContext, Resource.Drawable.none_state);
            case OrderStatusVisual.HasNotPrintedProducts:
                return ContextCompat.GetDrawable(Platform.AppContext, Resource.Drawable.is_not_printed_state);
            case OrderStatusVisual.AllProductsPrinted:
                return ContextCompat.GetDrawable(Platform.AppContext, Resource.Drawable.waiting_for_cooking_state);
            case OrderStatusVisual.IsTakenToCooking:
                return ContextCompat.GetDrawable(Platform.AppContext, Resource.Drawable.cooking_state);
            case OrderStatusVisual.IsPrintedOnBar:
                return ContextCompat.GetDrawable(Platform.AppContext, Resource.Drawable.printed_on_bar_state);
            case OrderStatusVisual.HasCompletedProducts:
                return ContextCompat.GetDrawable(Platform.AppContext, Resource.Drawable.ready_to_serve_state);
            case OrderStatusVisual.AllProductsServed:
                return ContextCompat.GetDrawable(Platform.AppContext, Resource.Drawable.served_state);
            default:
                return ContextCompat.GetDrawable(Platform.AppContext, Resource.Drawable.served_state);
            }
        }
    }
}
