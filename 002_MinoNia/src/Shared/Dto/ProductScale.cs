/*
 * Protobuf pair of a scale id and its name.
 */
using ProtoBuf;
using System;

namespace MinoNia.Shared.Dto
{
    [ProtoContract]
    public class ProductScale
    {
        [ProtoMember(1)]
        public Guid Id { get; set; }
        [ProtoMember(2)]
        public string Name { get; set; }
    }
}
