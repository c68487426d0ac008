/*
 * Printable text paired with a code page number.
 */
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract]
    public class MobilePrintedObejct
    {
        [ProtoMember(1)]
        public int CodePage { get; set; }

        [ProtoMember(2)]
        public string PrintedString { get; set; }
    }
}
