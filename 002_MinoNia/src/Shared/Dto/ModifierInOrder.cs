/*
 * Describes a modifier applied within an order: its cost, price, product, amount, deleted flag and
 * the id of its fixed modifier group.
 */
using System;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class ModifierInOrder
    {
        [ProtoMember(1)]
        public Guid Id { get; set; }

        [ProtoMember(2)]
        public decimal Cost { get; set; }

        [ProtoMember(3)]
        public decimal Price { get; set; }

        [ProtoMember(4)]
        public Product Product { get; set; }

        [ProtoMember(5)]
        public bool Deleted { get; set; }

        [ProtoMember(6)]
        public int Amount { get; set; }

        [ProtoMember(7)]
        public bool AmountIndependentOfParentAmount { get; set; }
        
        /// <summary>
        /// Tags need not be contiguous; protobuf-net matches members by tag, so changing 9 would
        /// break data already written with it.
        /// </summary>
        [ProtoMember(9)]
        public Guid ModifierGroupFixedId { get; set; }

        /// <summary>
        /// These three ProtoIgnore values exist only locally and come back as 0, 0 and false after
        /// deserialization.
        /// </summary>
        [ProtoIgnore]
        public int DefaultAmount { get; set; }

        [ProtoIgnore]
        public int FreeChargeAmount { get; set; }

        [ProtoIgnore]
        public bool HideIfDefaultAmount { get; set; }
    }
}
