/*
 * Lists product codes offered free under one source action, with a description shown to the user.
 */
using ProtoBuf;
using System;

namespace MinoNia.Shared.Dto
{
    [ProtoContract]
    public class FreeProductsGroup
    {
        [ProtoMember(1)]
        public Guid SourceActionId { get; set; }
        [ProtoMember(2)]
        public string DescriptionForUser { get; set; }
        [ProtoMember(3)]
        public string[] ProductCodes { get; set; }
    }

}
