/*
 * Protobuf snapshot of a menu: quick menu pages, product groups and products. It also holds
 * per-product modifiers, group modifiers, sizes and scales in dictionaries keyed by Guid, plus a
 * creation time and a revision number.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace MinoNia.Shared.Dto
{
    [ProtoContract]
    public class Menu
    {
        /// <summary>
        /// Every collection starts empty rather than null. Protobuf-net runs this constructor and
        /// adds incoming entries to these instances, so a deserialized menu that lacks a field
        /// still has an empty collection there.
        /// </summary>
        public Menu()
        {
            QuickMenu = new Dictionary<Guid, List<QuickMenuPage>>();
            ProductGroups = new List<ProductGroup>();
            Products = new List<Product>();
            ProductSimpleModifiers = new Dictionary<Guid, IEnumerable<Modifier>>();
            ProductGroupModifiers = new Dictionary<Guid, IEnumerable<ModifierGroup>>();
            ProductsForSimpleModifiers = new Dictionary<Guid, Product>();
            ProductsSizes = new Dictionary<Guid, IEnumerable<ProductSize>>();
            ProductScales = new Dictionary<Guid, ProductScale>();
        }

        [ProtoMember(1)]
        public Dictionary<Guid, List<QuickMenuPage>> QuickMenu
        {
            get;
            set;
        }

        [ProtoMember(2)]
        public Dictionary<Guid, IEnumerable<Modifier>> ProductSimpleModifiers
        {
            get;
            set;
        }

        [ProtoMember(3)]
        public Dictionary<Guid, IEnumerable<ModifierGroup>> ProductGroupModifiers
        {
            get;
            set;
        }

        [ProtoMember(4)]
        public List<ProductGroup> ProductGroups
        {
            get;
            set;
        }

        [ProtoMember(5)]
        public List<Product> Products
        {
            get;
            set;
        }

        /// <summary>
        /// Created and Revision are not set in the constructor, so they keep DateTime.MinValue and
        /// 0 until assigned.
        /// </summary>
        [ProtoMember(6)]
        public DateTime Created { get; set; }

        [ProtoMember(7)]
        public Dictionary<Guid, Product> ProductsForSimpleModifiers
        {
            get;
            set;
        }

        [ProtoMember(8)]
        public int Revision { get; set; }

        /// <summary>
        /// Tag 9 is unused.
        /// </summary>
        [ProtoMember(10)]
        public Dictionary<Guid, IEnumerable<ProductSize>> ProductsSizes
        {
            get;
            set;
        }

        [ProtoMember(11)]
        public Dictionary<Guid, ProductScale> ProductScales { get; set; }
    }
}
