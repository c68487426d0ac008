/*
 * Chooses the order card background drawable for an order's visual status. Drawables are loaded
 * from app resources through the Xamarin.Essentials application context, so no activity reference
 * is needed.
 */
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using MinoNia.Shared.Enums;
using MvvmCross.Converters;
using System;
using Xamarin.Essentials;

namespace MinoNia.App.Converters
{
    public class OrderShotStatusToBackgroundColorValueConverter : MvxValueConverter<OrderStatusVisual, Drawable>
    {
        protected override Drawable Convert(OrderStatusVisual value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Each of the seven named states has its own card_layout_state drawable.
            // AllProductsServed and any unlisted value both get the Served drawable, so a status
            // with no case here shows as served.
            switch (value)
            {
            case OrderStatusVisual.Free:
                // ContextCompat.GetDrawable is called on every conversion, so each bound card
                // receives the drawable returned by its own call.
                return ContextCompat.GetDrawable(Platform.AppContext, Resource.Drawable.card_layout_state_None);
            case OrderStatusVisual.HasNotPrintedProducts:
                return ContextCompat.GetDrawable(Platform.AppContext, Resource.Drawable.card_layout_state_IsNotPrinted);
            case OrderStatusVisual.AllProductsPrinted:
                return ContextCompat.GetDrawable(Platform.AppContext, Resource.Drawable.card_layout_state_WaitingForCooking);
            case OrderStatusVisual.IsTakenToCooking:
                return ContextCompat.GetDrawable(Platform.AppContext, Resource.Drawable.card_layout_state_Cooking);
            case OrderStatusVisual.IsPrintedOnBar:
                return ContextCompat.GetDrawable(Platform.AppContext, Resource.Drawable.card_layout_state_PrintedOnBar);
            case OrderStatusVisual.HasCompletedProducts:
                return ContextCompat.GetDrawable(Platform.AppContext, Resource.Drawable.card_layout_state_ReadyToServe);
            case OrderStatusVisual.AllProductsServed:
                return ContextCompat.GetDrawable(Platform.AppContext, Resource.Drawable.card_layout_state_Served);
            default:
                return ContextCompat.GetDrawable(Platform.AppContext, Resource.Drawable.card_layout_state_Served);
            }
        }
    }
}
