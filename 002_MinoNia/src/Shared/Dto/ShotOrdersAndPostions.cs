/*
 * A sealed protobuf-net container for a list of OrderShort summaries and a list of
 * WaieterPreferPosition entries. Both lists start empty, so they can be enumerated without null
 * checks.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public sealed class ShotOrdersAndPostions
    {
        public ShotOrdersAndPostions()
        {
            OrderShots = new List<OrderShort>();
            Positions = new List<WaieterPreferPosition>();
        }

        [ProtoMember(1)]
        public List<OrderShort> OrderShots { get; set; }

        [ProtoMember(2)]
        public List<WaieterPreferPosition> Positions { get; set; }
    }
}
