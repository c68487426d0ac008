/*
 * One loyalty program's outcome, readable both by protobuf-net through tags and by data contract
 * serializers through camelCase names. It holds the program id and name, upsales, free product
 * groups, combos and manual conditions.
 */
using ProtoBuf;
using System;
using System.Runtime.Serialization;

namespace MinoNia.Shared.Dto
{
    [DataContract(Name = "loyaltyProgramResult")]
    [ProtoContract]
    public class LoyaltyProgramResult
    {
        /// <summary>
        /// IsRequired = true makes data contract deserialization fail when this member is absent,
        /// and the same holds for every member here.
        /// </summary>
        [ProtoMember(1)]
        [DataMember(Name = "programId", IsRequired = true)]
        public Guid ProgramId { get; set; }

        [ProtoMember(2)]
        [DataMember(Name = "name", IsRequired = true)]
        public string Name { get; set; }

        [ProtoMember(4)]
        [DataMember(Name = "upsales", IsRequired = true)]
        public Upsale[] Upsales { get; set; }

        [ProtoMember(5)]
        [DataMember(Name = "freeProducts", IsRequired = true)]
        public FreeProductsGroup[] FreeProducts { get; set; }

        [ProtoMember(6)]
        [DataMember(Name = "combos", IsRequired = true)]
        public ComboSpecification[] Combos { get; set; }

        [ProtoMember(8)]
        [DataMember(Name = "manualConditions", IsRequired = true)]
        public ManualCondition[] ManualConditions { get; set; }
    }
}
