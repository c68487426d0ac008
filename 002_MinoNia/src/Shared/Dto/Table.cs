/*
 * Holds a table's number and id. Section.Copy duplicates both fields.
 */
using System;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class Table
    {
        [ProtoMember(1)]
        public int Number { get; set; }

        [ProtoMember(2)]
        public Guid Id { get; set; }
    }
}
