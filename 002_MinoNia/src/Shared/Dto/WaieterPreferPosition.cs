/*
 * A protobuf message pairing a table with an optional section id.
 */
using System;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract]
    public sealed class WaieterPreferPosition
    {
        [ProtoMember(1)]
        public Table Table { get; set; }

        [ProtoMember(2)]
        public Guid? SectionId { get; set; }
    }
}
