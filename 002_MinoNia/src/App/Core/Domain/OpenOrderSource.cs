/*
 * Lists order-opening sources as the single-bit values 1, 2, 4 and 8, so they can be combined.
 */
using System;

namespace MinoNia.App.Core.Domain
{
    [Flags]
    public enum OpenOrderSource
    {
        GuestCardNumber = 1,
        OrdersPage = 2,
        TablesPage = 4,
        OrdersPageQsr = 8
    }
}
