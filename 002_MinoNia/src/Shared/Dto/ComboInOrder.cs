/*
 * Protobuf form of a combo in an order. It matches AssignedCombo member for member, except that
 * its skeleton holds ProductInOrder values.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace MinoNia.Shared.Dto
{
    [ProtoContract]
    public class ComboInOrder
    {
        [ProtoMember(1)]
        public Guid Id { get; set; }

        [ProtoMember(2)]
        public Guid GuestId { get; set; }

        [ProtoMember(3)]
        public Dictionary<Guid, ProductInOrder> Skeleton { get; set; }

        [ProtoMember(4)]
        public string Name { get; set; }

        [ProtoMember(5)]
        public Guid SourceActionId { get; set; }

        [ProtoMember(6)]
        public int Amount { get; set; }

        [ProtoMember(7)]
        public decimal Price { get; set; }

        [ProtoMember(8)]
        public Guid ItemId { get; set; }

        /// <summary>
        /// ProtoIgnore keeps this flag off the wire, so a deserialized instance starts with false.
        /// </summary>
        [ProtoIgnore]
        public bool IsAmountActive { get; set; }
    }
}
