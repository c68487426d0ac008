/*
 * Describes a combo offer as a protobuf contract: a price-modification type and amount, the source
 * action, an optional category, a name, and groups of eligible products. Each product has a code,
 * a size, forbidden modifier codes and its own price amount. ComboCategory, declared alongside,
 * pairs a category id with a name.
 */
using ProtoBuf;
using System;

namespace MinoNia.Shared.Dto
{
    [ProtoContract]
    public class ComboSpecification
    {
        [ProtoContract]
        public class ComboGroup
        {
            [ProtoMember(1)]
            public Guid Id
            {
                get;
                set;
            }
            [ProtoMember(2)]
            public string Name
            {
                get;
                set;
            }
            [ProtoMember(3)]
            public ComboProduct[] Products
            {
                get;
                set;
            }
        }

        [ProtoContract]
        public class ComboProduct
        {
            [ProtoMember(1)]
            public string Code { get; set; }

            [ProtoMember(2)]
            public string Size { get; set; }

            [ProtoMember(3)]
            public string[] ForbiddenModifiersCodes { get; set; }

            [ProtoMember(4)]
            public decimal PriceModificationAmount { get; set; }
        }

        /// <summary>
        /// The members have no explicit values, so they take 0 to 4 in declaration order. Inserting
        /// or reordering them changes the numbers exchanged with other peers.
        /// </summary>
        [ProtoContract]
        public enum ComboPriceModificationType
        {
            FixedPrice,
            FixedPositionPrice,
            CheapestProductDiscountPercent,
            MostExpensiveProductDiscountPercent,
            DiscountPercent,
        }
        /// <summary>
        /// This is a public field rather than a property, and protobuf-net serializes it the same
        /// way under tag 1.
        /// </summary>
        [ProtoMember(1)]
        public ComboPriceModificationType PriceModificationType;
        [ProtoMember(2)]
        public Guid SourceActionId { get; set; }
        [ProtoMember(3)]
        public Guid? CategoryId { get; set; }

        [ProtoMember(4)]
        public string Name { get; set; }

        [ProtoMember(5)]
        public decimal PriceModification { get; set; }

        [ProtoMember(6)]
        public ComboGroup[] Groups { get; set; }
    }

    [ProtoContract]
    public class ComboCategory
    {
        [ProtoMember(1)]
        public Guid Id { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }
    }
}
