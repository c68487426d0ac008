/*
 * Describes a hall section with its tables and two per-section feature flags. GetShortInfo returns
 * the name and id as a tuple, and Copy builds a separate copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract()]
    public class Section
    {
        public Section()
        {
            Tables = new List<Table>();
        }

        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public List<Table> Tables { get; set; }

        [ProtoMember(3)]
        public bool OrderItemCommentsEnabled { get; set; }

        [ProtoMember(4)]
        public bool KitchenCoursesEnabled { get; set; }

        [ProtoMember(5)]
        public Guid Id { get; set; }

        public (string Name, Guid Id) GetShortInfo()
        {
            return (Name, Id);
        }

        /// <summary>
        /// Builds new Table objects with Id and Number, the only Table fields, so edits to the
        /// copy's tables leave the original's untouched. If Tables was set to null, Select throws
        /// ArgumentNullException.
        /// </summary>
        public Section Copy()
        {
            return new Section
            {
                Id = Id,
                Tables = Tables.Select(table => new Table
                {
                    Id = table.Id,
                    Number = table.Number
                }).ToList(),
                Name = Name,
                KitchenCoursesEnabled = KitchenCoursesEnabled,
                OrderItemCommentsEnabled = OrderItemCommentsEnabled,
            };
        }
    }
}
