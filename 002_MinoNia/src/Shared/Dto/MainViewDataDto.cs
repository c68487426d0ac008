/*
 * Protobuf wrapper holding one orders-and-positions payload under tag 2.
 */
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract]
    public class MainViewDataDto
    {
        [ProtoMember(2)]
        public ShotOrdersAndPostions OrderShortsAndPostions { get; set; }
    }
}
