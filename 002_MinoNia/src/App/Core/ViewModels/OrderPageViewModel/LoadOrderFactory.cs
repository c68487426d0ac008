/*
 * Chooses the order loader for the order page from the screen the order was opened on, and records
 * that source as an analytics event first.
 */
using MinoNia.App.Core.Domain.NavigationParams;
using MinoNia.App.Core.ViewModels.OrderPageViewModel.OrderLoaders;
using System;

namespace MinoNia.App.Core.ViewModels.OrderPageViewModel
{
    public static class LoadOrderFactory
    {
        public static ILoadOrder Create(OrderNavigationParams orderNavigationParams)
        {
            AppcenterAnalytics.TrackAndLogEvent("Order", "OpenFrom", orderNavigationParams.OrderSource.ToString());

            // Card and order-page sources open an existing order, and both table sources create a
            // new one, the QSR case on the user's default table; any other source throws
            // NotImplementedException.
            return orderNavigationParams.OrderSource switch
            {
                Domain.OpenOrderSource.GuestCardNumber => new OpenOrderByCard(orderNavigationParams.CardNumber),
                Domain.OpenOrderSource.OrdersPage => new OpenOrderById(orderNavigationParams.OrderId),
                Domain.OpenOrderSource.TablesPage => new CreateNewOrder(orderNavigationParams.Table,
                                                                        orderNavigationParams.GuestCount,
                                                                        orderNavigationParams.Ordertype),
                Domain.OpenOrderSource.OrdersPageQsr => new CreateNewOrder(orderNavigationParams.Ordertype),
                _ => throw new NotImplementedException()
            };
        }
    }
}
