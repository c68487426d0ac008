/*
 * Mirrors ModifierGroup for ModifierFixed items, with the same id, name, index and amount bounds,
 * as a protobuf-net contract.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class ModifierGroupFixed
    {
        public ModifierGroupFixed()
        {
            // Starts empty so Items is never null unless a caller assigns null.
            Items = new List<ModifierFixed>();
        }

        [ProtoMember(1)]
        public Guid Id { get; set; }

        [ProtoMember(2)]
        public int MenuIndex { get; set; }

        [ProtoMember(3)]
        public string Name { get; set; }

        [ProtoMember(4)]
        public List<ModifierFixed> Items { get; set; }

        [ProtoMember(5)]
        public int MinimumAmount { get; set; }

        [ProtoMember(6)]
        public int MaximumAmount { get; set; }

        /// <summary>
        /// ProtoIgnore, so this is 0 on every deserialized instance until code sets it.
        /// </summary>
        [ProtoIgnore]
        public int FreeChargeAmount { get; set; }
    }
}
