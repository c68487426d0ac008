/*
 * A named page of QuickMenuItem entries. Items starts empty, and the page itself is
 * reference-tracked by protobuf-net.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract(AsReferenceDefault = true)]
    public class QuickMenuPage
    {
        public QuickMenuPage()
        {
            Items = new List<QuickMenuItem>();
        }

        [ProtoMember(1)]
        public List<QuickMenuItem> Items { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }
    }
}
