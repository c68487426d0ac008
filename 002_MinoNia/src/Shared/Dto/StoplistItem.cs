/*
 * Pairs an item id with a decimal amount. QuickEditingSessionResult carries a list of these.
 */
using System;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class StoplistItem
    {
        [ProtoMember(1)]
        public Guid Id { get; set; }

        [ProtoMember(2)]
        public decimal Amount { get; set; }
    }
}
