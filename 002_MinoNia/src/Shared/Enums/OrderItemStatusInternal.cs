/*
 * Defines order-line statuses 0 to 4 as a protobuf-net enum.
 * OrderItemStatusToTextColorValueConverter gives each one a text colour.
 */
using ProtoBuf;

namespace MinoNia.Shared.Enums
{
    [ProtoContract]
    public enum OrderItemStatusInternal
    {
        [ProtoEnum] Added = 0,
        [ProtoEnum] PrintedNotCooking = 1,
        [ProtoEnum] CookingStarted = 2,
        [ProtoEnum] CookingCompleted = 3,
        [ProtoEnum] Served = 4
    }
}
