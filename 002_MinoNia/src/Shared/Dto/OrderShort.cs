/*
 * Compact order summary made for lists: sums, status and visual status, times, table, waiter,
 * guest count, dish names and interaction state. ShotOrdersAndPostions carries a list of these.
 */
using System;
using System.Collections.Generic;
using MinoNia.Shared.Enums;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class OrderShort
    {
        [ProtoMember(2)]
        public decimal ResultSum { get; set; }

        [ProtoMember(4)]
        public OrderStatusInternal Status { get; set; }

        [ProtoMember(5)]
        public DateTime OpenTime { get; set; }

        [ProtoMember(8)]
        public int Number { get; set; }

        [ProtoMember(9)]
        public Table Table { get; set; }

        /// <summary>
        /// A full User object, where Order keeps only WaiterId.
        /// </summary>
        [ProtoMember(10)]
        public User Waiter { get; set; }

        [ProtoMember(12)]
        public bool IsBanquetOrder { get; set; }

        [ProtoMember(15)]
        public Guid Id { get; set; }

        [ProtoMember(16)]
        public OrderStatusVisual StatusVisual { get; set; }

        /// <summary>
        /// Has no initialiser, so this can be null on new objects and after deserializing an order
        /// that had no names.
        /// </summary>
        [ProtoMember(17)]
        public List<string> DishesNames { get; set; }

        [ProtoMember(18)]
        public int GuestsCount { get; set; }

        /// <summary>
        /// A single flag, whereas Order holds the full Clients list.
        /// </summary>
        [ProtoMember(20)]
        public bool HasClient { get; set; }

        [ProtoMember(21)]
        public OrderShortInteractiveEnum Interactive { get; set; }
    }
}
