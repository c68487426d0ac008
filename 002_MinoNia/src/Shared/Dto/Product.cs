/*
 * Holds a menu product record: names, description, price, remaining amount, activity and
 * visibility flags, menu position and number, and combining permission.
 */
using System;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    /// <summary>
    /// Because of AsReferenceDefault, protobuf-net writes a shared Product instance once, so a
    /// product referenced from several items, groups or pages comes back as one object.
    /// </summary>
    [ProtoContract(AsReferenceDefault = true)]
    public class Product
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public string FullName { get; set; }

        [ProtoMember(3)]
        public string Description { get; set; }

        [ProtoMember(4)]
        public decimal Price { get; set; }

        [ProtoMember(5)]
        public decimal RemainingAmount { get; set; }

        [ProtoMember(8)]
        public bool IsActive { get; set; }

        [ProtoMember(9)]
        public int MenuIndex { get; set; }

        [ProtoMember(10)]
        public string Number { get; set; }

        [ProtoMember(11)]
        public Guid Id { get; set; }

        [ProtoMember(12)]
        public string IncludedInMenuSections { get; set; }

        [ProtoMember(13)]
        public bool VisibleInMenu { get; set; }

        [ProtoMember(14)]
        public bool AllowProductsCombining { get; set; }
    }
}
