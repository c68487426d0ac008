/*
 * Numbers error kinds 0 to 8 in sequence. ObjectInUse is 0 and is therefore the enum's default
 * value.
 */
using System;

namespace MinoNia.Shared.Enums
{
    [Flags]
    public enum FrontErrors
    {
        ObjectInUse = 0,
        AccessDenied = 1,
        OrderWasChanged = 2,
        WaiterShiftIsClosed = 3,
        GuestNotFound = 4,
        OrderWasDeleted = 5,
        PosServerUnavailable = 6,
        LoyaltySystemError = 7,
        UnsupportedPaymentItemsInOrder = 8
    }
}
