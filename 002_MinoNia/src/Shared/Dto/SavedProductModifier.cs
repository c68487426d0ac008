/*
 * Records a chosen modifier in a saved line: its amount, whether that amount ignores the parent
 * amount, and the Id, GroupId and SimpleId values.
 */
using System;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class SavedProductModifier
    {
        [ProtoMember(1)]
        public Guid Id { get; set; }

        [ProtoMember(2)]
        public int Amount { get; set; }

        [ProtoMember(3)]
        public bool AmountIndependentOfParentAmount { get; set; }

        [ProtoMember(4)]
        public Guid GroupId { get; set; }

        [ProtoMember(5)]
        public Guid SimpleId { get; set; }
    }
}
