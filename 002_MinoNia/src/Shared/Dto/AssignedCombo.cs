/*
 * Carries one combo assigned to a guest as a protobuf contract. It holds the combo's identity,
 * guest, source action, name, amount, price and item id, plus a skeleton dictionary of saved
 * products keyed by Guid.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace MinoNia.Shared.Dto
{
    [ProtoContract]
    public class AssignedCombo
    {
        [ProtoMember(1)]
        public Guid Id { get; set; }

        [ProtoMember(2)]
        public Guid GuestId { get; set; }

        [ProtoMember(3)]
        public Dictionary<Guid, SavedOrderProduct> Skeleton { get; set; }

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
    }
}
