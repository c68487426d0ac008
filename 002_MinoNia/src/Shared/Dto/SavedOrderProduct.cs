/*
 * Represents one product line in a SavedOrder. It refers to the product and guest by id and
 * carries amount, status, comment, course, print flag, sizes and two modifier lists.
 * SecondaryProduct nests another instance of the same type.
 */
using System;
using System.Collections.Generic;
using MinoNia.Shared.Enums;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class SavedOrderProduct
    {
        public SavedOrderProduct()
        {
            // Modifiers and CommonModifiers start empty, while ProductSizes and SecondaryProduct
            // start null.
            Modifiers = new List<SavedProductModifier>();
            CommonModifiers = new List<SavedProductModifier>();
        }

        [ProtoMember(1)]
        public Guid Id { get; set; }

        [ProtoMember(2)]
        public OrderItemStatusInternal Status { get; set; }

        [ProtoMember(3)]
        public bool Deleted { get; set; }

        [ProtoMember(4)]
        public decimal Amount { get; set; }

        [ProtoMember(5)]
        public Guid ProductId { get; set; }

        [ProtoMember(6)]
        public Guid GuestId { get; set; }

        /// <summary>
        /// A plain string here, whereas ProductInOrder uses a ProductInOrderComment object with its
        /// own deleted flag.
        /// </summary>
        [ProtoMember(7)]
        public string Comment { get; set; }

        [ProtoMember(8)]
        public OrderItemCourseInternal Course { get; set; }

        [ProtoMember(9)]
        public List<SavedProductModifier> Modifiers { get; set; }

        [ProtoMember(10)]
        public bool NeedPrint { get; set; }

        [ProtoMember(13)]
        public List<ProductSize> ProductSizes { get; set; }

        [ProtoMember(14)]
        public SavedOrderProduct SecondaryProduct { get; set; }

        [ProtoMember(15)]
        public List<SavedProductModifier> CommonModifiers { get; set; }

        /// <summary>
        /// Nullable, so it has three states: true, false, or not sent.
        /// </summary>
        [ProtoMember(16)]
        public bool? HaveGiftPrice { get; set; }

        /// <summary>
        /// InCombo and ComboItemId are ProtoIgnore, so they are lost in serialization and read
        /// false and Guid.Empty afterwards.
        /// </summary>
        [ProtoIgnore]
        public bool InCombo { get; set; }

        [ProtoIgnore]
        public Guid ComboItemId { get; set; }
    }
}
