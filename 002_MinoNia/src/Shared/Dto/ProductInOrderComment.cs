/*
 * Holds a comment's text for an ordered item together with its own deleted flag.
 */
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class ProductInOrderComment
    {
        [ProtoMember(1)]
        public bool Deleted { get; set; }

        [ProtoMember(2)]
        public string Comment { get; set; }
    }
}
