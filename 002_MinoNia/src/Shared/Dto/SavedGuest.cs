/*
 * Holds a guest's id and name as listed in SavedOrder.Guests.
 */
using System;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class SavedGuest
    {
        [ProtoMember(1)]
        public Guid Id { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }
    }
}
