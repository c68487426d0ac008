/*
 * Defines payment input types as a protobuf-net enum, numbered 0 to 6 from Cash to Swipe. Cash is
 * the default.
 */
using ProtoBuf;

namespace MinoNia.Shared.Enums
{
    [ProtoContract]
    public enum IBoxProPaymentInputType
    {
        [ProtoEnum] Cash = 0,
        [ProtoEnum] Chip = 1,
        [ProtoEnum] Credit = 2,
        [ProtoEnum] Nfc = 3,
        [ProtoEnum] Other = 4,
        [ProtoEnum] Prepaid = 5,
        [ProtoEnum] Swipe = 6
    }
}
