/*
 * Builds the text for an order dish item from its status and course. Unsent drinks and served
 * items show their total with the currency symbol. Items in the kitchen show the minutes since
 * CookingStartTime. Unsent or printed non-drinks show their course name.
 */
using System;
using System.Globalization;
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels.VmItems;
using MinoNia.Shared.Enums;
using MvvmCross;
using MvvmCross.Converters;

namespace MinoNia.App.Converters
{
    public class PriceToStringValueConverter:MvxValueConverter<OrderDishItemVm,string>
    {
        protected override string Convert(OrderDishItemVm value, Type targetType, object parameter, CultureInfo culture)
        {
            string result;

            // For example, a drink with Amount 2 and Price 3.5 in status Added shows the money
            // string for 7, then a space and the currency symbol. A non-drink in the same status
            // shows its course as human text.
            switch (value.Status)
            {
                       case OrderItemStatusInternal.Added:
                           result = value.Course==OrderItemCourseInternal.Drink
                               ? $"{OrderDishItemVm.ConvertDecimalToMoneyString(value.Amount*value.Price)} " +
                                 $"{Mvx.IoCProvider.Resolve<RepositoryService>().CurrentUser.Configuration.CurrencySymbol}"
                               : value.Course.ToHumanText();
                           break;
                        case OrderItemStatusInternal.PrintedNotCooking:
                           // Elapsed time is DateTime.Now minus CookingStartTime, so a drink
                           // started 5 minutes ago gets the minutes string for a 5-minute span.
                           // Other courses keep their course name.
                           result = value.Course==OrderItemCourseInternal.Drink
                               ?  OrderDishItemVm.GetTimespanAsMinutesString((TimeSpan) (DateTime.Now -
                                                                                         value.CookingStartTime))
                               : value.Course.ToHumanText();
                           break;
                       case OrderItemStatusInternal.CookingStarted:
                            result =  OrderDishItemVm.GetTimespanAsMinutesString((TimeSpan) (DateTime.Now -
                                                                                             value.CookingStartTime));
                           break;
                       case OrderItemStatusInternal.CookingCompleted:
                              result =  OrderDishItemVm.GetTimespanAsMinutesString((TimeSpan) (DateTime.Now -
                                                                                               value.CookingStartTime));
                           break;
                       case OrderItemStatusInternal.Served:
                           // The currency symbol is read from the current user's configuration
                           // through the IoC container at conversion time.
                           result =
                               $"{OrderDishItemVm.ConvertDecimalToMoneyString(value.Amount * value.Price)} {Mvx.IoCProvider.Resolve<RepositoryService>().CurrentUser.Configuration.CurrencySymbol}";
                           break;
                       default:
                           // Any other status shows the bare Price with default decimal
                           // formatting, without amount or currency.
                           result = value.Price.ToString();
                           break;
                   }

                   return result;
               }
    }
}
