/*
 * Links a source action id to suggestion text and an array of product codes. ProductCodes has no
 * initialiser and may be null.
 */
using System;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class Upsale
    {
        [ProtoMember(1)]
        public Guid SourceActionId { get; set; }

        [ProtoMember(2)]
        public string SuggestionText { get; set; }

        [ProtoMember(3)]
        public string[] ProductCodes { get; set; }
    }
}
