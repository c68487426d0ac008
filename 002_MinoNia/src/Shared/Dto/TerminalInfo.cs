/*
 * Holds the names and ids of a restaurant and a terminals group. Besides the protobuf contract, it
 * carries [Serializable] for .NET serializers that honour that attribute.
 */
using System;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    [Serializable]
    public class TerminalInfo
    {
        [ProtoMember(1)]
        public string RestaurantName { get; set; }


        [ProtoMember(2)]
        public string TerminalsGroupName { get; set; }

        [ProtoMember(3)]
        public Guid RestaurantId { get; set; }

        [ProtoMember(4)]
        public Guid TerminalsGroupId { get; set; }
    }
}
