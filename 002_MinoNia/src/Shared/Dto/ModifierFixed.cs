/*
 * Holds one fixed modifier for a product: its amount limits, its default amount and whether that
 * amount depends on the parent's amount. FreeChargeAmount is ProtoIgnore, so protobuf-net never
 * sends it and it reads 0 after deserialization.
 */
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class ModifierFixed
    {
        [ProtoMember(1)]
        public Product Product { get; set; }

        [ProtoMember(2)]
        public bool AmountIndependentOfParentAmount { get; set; }

        [ProtoMember(3)]
        public int DefaultAmount { get; set; }

        [ProtoMember(4)]
        public bool HideIfDefaultAmount { get; set; }

        [ProtoMember(5)]
        public int MinimumAmount { get; set; }

        [ProtoMember(6)]
        public int MaximumAmount { get; set; }

        [ProtoIgnore]
        public int FreeChargeAmount { get; set; }
    }
}
