/*
 * Holds a whole order as a protobuf-net contract: identity and revision, totals, status and times,
 * waiter, table, guests, order type and clients. SaveOrderDto sends it as Original, and
 * QuickEditingSessionResult returns one.
 */
using System;
using System.Collections.Generic;
using MinoNia.Shared.Enums;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class Order
    {
        [ProtoMember(1)]
        public Guid Id { get; set; }

        [ProtoMember(3)]
        public int Revision { get; set; }

        [ProtoMember(4)]
        public decimal FullSum { get; set; }

        [ProtoMember(5)]
        public decimal ResultSum { get; set; }

        [ProtoMember(6)]
        public OrderStatusInternal Status { get; set; }

        [ProtoMember(7)]
        public DateTime OpenTime { get; set; }

        /// <summary>
        /// Nullable, so having no bill time can be sent as null, while OpenTime always carries a
        /// value.
        /// </summary>
        [ProtoMember(8)]
        public DateTime? BillTime { get; set; }

        [ProtoMember(10)]
        public int Number { get; set; }

        /// <summary>
        /// Only the waiter's id is kept here, whereas OrderShort carries a full User.
        /// </summary>
        [ProtoMember(11)]
        public Guid WaiterId { get; set; }

        [ProtoMember(13)]
        public Table Table { get; set; }

        [ProtoMember(14)]
        public bool IsBanquetOrder { get; set; }

        /// <summary>
        /// These initialisers keep Guests and Clients non-null on new orders and on deserialized
        /// orders that arrived with no entries.
        /// </summary>
        [ProtoMember(17)]
        public List<Guest> Guests { get; set; } = new List<Guest>();

        [ProtoMember(19)]
        public OrderTypeDto OrderType { get; set; }

        [ProtoMember(20)]
        public int GuestCount { get; set; }

        [ProtoMember(21)]
        public List<Client> Clients { get; set; } = new List<Client>();
    }
}
