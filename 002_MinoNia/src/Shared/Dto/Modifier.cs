/*
 * Protobuf rules for one modifier product: default, minimum, maximum and free-charge amounts, with
 * flags for partibility, hiding at the default amount and independence from the parent's amount.
 */
using ProtoBuf;
using System;

namespace MinoNia.Shared.Dto
{
    [ProtoContract]
    public class Modifier
    {
        [ProtoMember(1)]
        public Guid ProductId
        {
            get;
            set;
        }

        [ProtoMember(2)]
        public bool AmountIndependentOfParentAmount
        {
            get;
            set;
        }

        [ProtoMember(3)]
        public int DefaultAmount
        {
            get;
            set;
        }

        [ProtoMember(4)]
        public bool HideIfDefaultAmount
        {
            get;
            set;
        }

        /// <summary>
        /// Nothing in the class ties MinimumAmount, DefaultAmount and MaximumAmount together, and
        /// any values are accepted, even negative ones.
        /// </summary>
        [ProtoMember(5)]
        public int MinimumAmount
        {
            get;
            set;
        }

        [ProtoMember(6)]
        public int MaximumAmount
        {
            get;
            set;
        }

        [ProtoMember(7)]
        public bool IsPartible
        {
            get;
            set;
        }

        [ProtoMember(8)]
        public int FreeChargeAmount
        {
            get;
            set;
        }
    }
}
