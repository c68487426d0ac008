/*
 * Describes an order type by id and name, with active and service-type default flags.
 */
using System;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class OrderTypeDto
    {
        [ProtoMember(1)]
        public Guid Id { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public bool IsActive { get; set; }

        [ProtoMember(4)]
        public bool IsDefaultForServiceType { get; set; }
    }
}
