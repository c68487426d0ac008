/*
 * Places a Product at a QuickMenuPosition and records a product group id. Items are
 * reference-tracked by protobuf-net.
 */
using System;
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract(AsReferenceDefault = true)]
    public class QuickMenuItem
    {
        [ProtoMember(1)]
        public Product Product { get; set; }

        [ProtoMember(2)]
        public Guid ProductGroupId { get; set; }

        [ProtoMember(3)]
        public QuickMenuPosition Position { get; set; }
    }
}
