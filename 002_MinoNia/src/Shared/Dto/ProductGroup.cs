/*
 * Forms a menu tree node: each group holds child groups and products, and both are
 * reference-tracked by protobuf-net.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract(AsReferenceDefault = true)]
    public class ProductGroup
    {
        public ProductGroup()
        {
            // Both lists start empty, so code walking the tree needs no null checks at leaf
            // groups, whether new or deserialized.
            ProductGroups = new List<ProductGroup>();
            Products = new List<Product>();
        }

        [ProtoMember(1)]
        public int MenuIndex { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public List<ProductGroup> ProductGroups { get; set; }

        [ProtoMember(4)]
        public List<Product> Products { get; set; }

        [ProtoMember(5)]
        public bool VisibleInMenu { get; set; }

        [ProtoMember(6)]
        public Guid Id { get; set; }
    }
}
