/*
 * Protobuf reply with a numeric result, messages and printable output. AsReferenceDefault = true
 * writes members of this type as tracked references by default.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace MinoNia.Shared.Dto
{
    [ProtoContract(AsReferenceDefault = true)]
    public class EditingSessionResult
    {
        [ProtoMember(1)]
        public int Result { get; set; }

        [ProtoMember(2)]
        public List<string> Messages { get; set; }

        [ProtoMember(3)]
        public MobilePrintedObejct MobilePrinted { get; set; }
    }
}
