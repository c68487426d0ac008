/*
 * Represents one ordered item. It has a primary product and optionally a secondary product and a
 * size, with amount, price, cost, status, course, comment, timestamps and print flag. It keeps the
 * fixed modifier definitions (ModifierGroupFixed, ModifierFixed) apart from the chosen
 * ModifierInOrder entries. The chosen entries split into primary, secondary and common lists.
 */
using System;
using System.Collections.Generic;
using MinoNia.Shared.Enums;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class ProductInOrder
    {
        /// <summary>
        /// All five lists start empty, so callers and deserialized instances can enumerate them
        /// without null checks. PrimaryProduct, SecondaryProduct, AssignedSize and Comment have no
        /// such default and stay null until set.
        /// </summary>
        public ProductInOrder()
        {
            ModifierGroups = new List<ModifierGroupFixed>();
            Modifiers = new List<ModifierFixed>();
            PrimaryAssignedModifiers = new List<ModifierInOrder>();
            SecondaryAssignedModifiers = new List<ModifierInOrder>();
            CommonAssignedModifiers = new List<ModifierInOrder>();
        }

        /// <summary>
        /// Product is reference-tracked, so if PrimaryProduct and SecondaryProduct point to the
        /// same instance, they stay one object after deserialization.
        /// </summary>
        [ProtoMember(1)]
        public Product PrimaryProduct { get; set; }

        /// <summary>
        /// Decimal here, while ModifierInOrder.Amount is an int.
        /// </summary>
        [ProtoMember(2)]
        public decimal Amount { get; set; }

        [ProtoMember(3)]
        public decimal Price { get; set; }

        [ProtoMember(4)]
        public decimal Cost { get; set; }

        /// <summary>
        /// The four timestamps are nullable, so null stands for a step with no recorded time.
        /// </summary>
        [ProtoMember(5)]
        public DateTime? PrintTime { get; set; }

        [ProtoMember(6)]
        public DateTime? CookingStartTime { get; set; }

        [ProtoMember(7)]
        public DateTime? CookingFinishTime { get; set; }

        [ProtoMember(8)]
        public DateTime? ServeTime { get; set; }

        [ProtoMember(9)]
        public OrderItemStatusInternal Status { get; set; }

        [ProtoMember(10)]
        public bool Deleted { get; set; }

        /// <summary>
        /// Carries its own Deleted flag, separate from this item's Deleted.
        /// </summary>
        [ProtoMember(12)]
        public ProductInOrderComment Comment { get; set; }

        [ProtoMember(13)]
        public OrderItemCourseInternal Course { get; set; }

        [ProtoMember(14)]
        public Guid Id { get; set; }

        [ProtoMember(15)]
        public List<ModifierGroupFixed> ModifierGroups { get; set; }

        [ProtoMember(16)]
        public List<ModifierFixed> Modifiers { get; set; }

        [ProtoMember(17)]
        public List<ModifierInOrder> PrimaryAssignedModifiers { get; set; }

        [ProtoMember(18)]
        public ProductSize AssignedSize { get; set; }

        [ProtoMember(19)]
        public Product SecondaryProduct { get; set; }

        [ProtoMember(20)]
        public List<ModifierInOrder> SecondaryAssignedModifiers { get; set; }

        [ProtoMember(21)]
        public List<ModifierInOrder> CommonAssignedModifiers { get; set; }

        [ProtoMember(22)]
        public bool Printed { get; set; }

        /// <summary>
        /// Nullable so that a missing sum can be told apart from zero, whereas Price and Cost
        /// always carry a value.
        /// </summary>
        [ProtoMember(23)]
        public decimal? ResultSum { get; set; }
    }
}
