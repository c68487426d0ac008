/*
 * Defines payment statuses 0 to 3 as a protobuf-net enum. New is 0, so it is the default value.
 */
using ProtoBuf;

namespace MinoNia.Shared.Enums
{
    [ProtoContract]
    public enum PaymentStatusInternal
    {
        [ProtoEnum] New = 0,
        [ProtoEnum] Processed = 1,
        [ProtoEnum] Storned = 2,
        [ProtoEnum] Cancelled = 3
    }
}
