/*
 * Protobuf guest with a name, an id, and the products and combos ordered for that guest. Tag 4 is
 * unused.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace MinoNia.Shared.Dto
{
    [ProtoContract]
    public class Guest
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public Guid Id { get; set; }

        [ProtoMember(3)]
        public List<ProductInOrder> Products { get; set; }

        [ProtoMember(5)]
        public List<ComboInOrder> Combos { get; set; }

    }
}
