/*
 * Describes a product size with its own price, display and kitchen names, menu index, default flag
 * and scale id.
 */
using System;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class ProductSize
    {
        [ProtoMember(1)]
        public Guid Id { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public string KitchenName { get; set; }

        [ProtoMember(4)]
        public int MenuIndex { get; set; }

        [ProtoMember(5)]
        public bool IsDefaultSize { get; set; }

        [ProtoMember(6)]
        public Guid ScaleId { get; set; }

        [ProtoMember(7)]
        public decimal Price { get; set; }
    }
}
