/*
 * Holds an order's changed state for saving: status, id, guests, product lines and combos. It is
 * carried as SaveOrderDto.Changed.
 */
using System;
using System.Collections.Generic;
using MinoNia.Shared.Enums;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class SavedOrder
    {
        public SavedOrder()
        {
            // Guests and Products start empty, but Combos has no initialiser and can be null on
            // new and deserialized instances.
            Guests = new List<SavedGuest>();
            Products = new List<SavedOrderProduct>();
        }

        [ProtoMember(1)]
        public OrderStatusInternal Status { get; set; }

        [ProtoMember(2)]
        public Guid Id { get; set; }

        [ProtoMember(3)]
        public List<SavedGuest> Guests { get; set; }

        [ProtoMember(4)]
        public List<SavedOrderProduct> Products { get; set; }

        [ProtoMember(5)]
        public List<AssignedCombo> Combos { get; set; }
    }
}
