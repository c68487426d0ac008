/*
 * Navigation parameters for opening an order, with one constructor for each way of opening it: by
 * order Id, by card number, by table and order type, or by order type alone. Fields a constructor
 * does not set keep their defaults, such as Guid.Empty, null or 0.
 */
using System;
using MinoNia.Shared.Dto;

namespace MinoNia.App.Core.Domain.NavigationParams
{
    public class OrderNavigationParams
    {
        public OpenOrderSource OrderSource { get; private set; }
        public Guid OrderId { get; private set; }
        public Table Table { get; private set; }
        public int GuestCount { get; private set; }
        public string CardNumber { get; private set; }
        public OrderTypeDto Ordertype { get; private set; }

        public OrderNavigationParams(Guid orderId, OpenOrderSource orderSource = OpenOrderSource.OrdersPage)
        {
            OrderSource = orderSource;
            OrderId = orderId;
        }

        public OrderNavigationParams(OpenOrderSource orderSource, string cardNumber)
        {
            OrderSource = orderSource;
            CardNumber = cardNumber;
        }

        /// <summary>
        /// guestCount defaults to 1 here, while the other constructors leave GuestCount at 0.
        /// </summary>
        public OrderNavigationParams(OpenOrderSource orderSource, Table table, OrderTypeDto orderType, int guestCount = 1)
        {
            OrderSource = orderSource;
            Table = table;
            GuestCount = guestCount;
            Ordertype = orderType;
        }

        public OrderNavigationParams(OpenOrderSource orderSource, OrderTypeDto orderTypeDto)
        {
            OrderSource = orderSource;
            Ordertype = orderTypeDto;
        }
    }
}
