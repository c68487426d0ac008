/*
 * Holds the integer X and Y coordinates of a quick menu item.
 */
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class QuickMenuPosition
    {
        [ProtoMember(1)]
        public int X { get; set; }

        [ProtoMember(2)]
        public int Y { get; set; }
    }
}
