/*
 * Protobuf record of a named condition with an id and whether it is activated.
 */
using ProtoBuf;
using System;

namespace MinoNia.Shared.Dto
{
    [ProtoContract]
    public class ManualCondition
    {
        [ProtoMember(1)]
        public Guid Id { get; set; }
        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public bool IsActivated { get; set; }
    }
}
