/*
 * Protobuf description of a discount type with its flags, and a Discount wrapper that holds one
 * such type.
 */
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract]
    public class DiscountType
    {
        [ProtoMember(1)]
        public string Name { get; set; }
        [ProtoMember(2)]
        public bool Deleted { get; set; }
        [ProtoMember(3)]
        public bool IsActive { get; set; }
        [ProtoMember(4)]
        public bool CanApplyManually { get; set; }
        [ProtoMember(5)]
        public bool CanApplyByCardNumber { get; set; }
        /// <summary>
        /// Unlike most ids in these DTOs, this one is a string, not a Guid.
        /// </summary>
        [ProtoMember(6)]
        public string Id { get; set; }
    }

    [ProtoContract]
    public class Discount
    {
        [ProtoMember(1)]
        public DiscountType DiscountType { get; set; }
    }
}
