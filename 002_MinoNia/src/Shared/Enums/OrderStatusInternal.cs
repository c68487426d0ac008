/*
 * Defines order statuses New, Bill, Closed and Deleted as a protobuf-net enum, numbered 0 to 3.
 */
using ProtoBuf;

namespace MinoNia.Shared.Enums
{
    [ProtoContract]
    public enum OrderStatusInternal
    {
        [ProtoEnum] New = 0,
        [ProtoEnum] Bill = 1,
        [ProtoEnum] Closed = 2,
        [ProtoEnum] Deleted = 3
    }
}
