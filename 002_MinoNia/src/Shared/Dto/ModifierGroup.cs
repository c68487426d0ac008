/*
 * Groups Modifier entries under an id, name and menu index, with group-level minimum and maximum
 * amounts and a partible flag, as a protobuf-net contract.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class ModifierGroup
    {
        public ModifierGroup()
        {
            // An empty list keeps Items non-null on new groups and on deserialized groups that
            // arrived with no items.
            Items = new List<Modifier>();
        }

        [ProtoMember(1)]
        public Guid Id { get; set; }

        [ProtoMember(2)]
        public int MenuIndex { get; set; }

        [ProtoMember(3)]
        public string Name { get; set; }

        [ProtoMember(4)]
        public List<Modifier> Items { get; set; }

        [ProtoMember(5)]
        public int MinimumAmount { get; set; }

        [ProtoMember(6)]
        public int MaximumAmount { get; set; }

        [ProtoMember(7)]
        public bool IsPartible { get; set; }

        /// <summary>
        /// Serialized here as tag 8, unlike ModifierGroupFixed.FreeChargeAmount, which is ignored.
        /// </summary>
        [ProtoMember(8)]
        public int FreeChargeAmount { get; set; }
    }
}
