/*
 * Protobuf record of one finished product. It names the order by id and number, along with the
 * guest, the table and the course, and carries the completion time, amount, cost, comment and
 * modifiers.
 */
using MinoNia.Shared.Enums;
using ProtoBuf;
using System;

namespace MinoNia.Shared.Dto
{
    [ProtoContract]
    public class CompletedProduct
    {
        [ProtoMember(1)]
        public Guid Id { get; set; }

        [ProtoMember(2)]
        public Guid OrderId { get; set; }

        [ProtoMember(3)]
        public int OrderNumber { get; set; }

        /// <summary>
        /// Decimal, so fractional values pass through without binary rounding.
        /// </summary>
        [ProtoMember(4)]
        public decimal Amount { get; set; }

        [ProtoMember(5)]
        public string ProductName { get; set; }

        [ProtoMember(6)]
        public Guid GuestId { get; set; }

        [ProtoMember(7)]
        public string GuestName { get; set; }

        [ProtoMember(8)]
        public string Comment { get; set; }

        [ProtoMember(9)]
        public DateTime CompletedAt { get; set; }

        [ProtoMember(10)]
        public OrderItemCourseInternal Course { get; set; }

        /// <summary>
        /// Modifiers travel as one string, not as a structured list.
        /// </summary>
        [ProtoMember(11)]
        public string Modifiers { get; set; }

        [ProtoMember(12)]
        public decimal Cost { get; set; }

        [ProtoMember(13)]
        public int TableNumber { get; set; }
    }
}
