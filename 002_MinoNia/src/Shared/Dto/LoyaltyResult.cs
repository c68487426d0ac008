/*
 * Collects program results, combo categories and gift product SKUs under both protobuf tags and
 * data contract names.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MinoNia.Shared.Dto
{
    [DataContract(Name = "loyaltyResult")]
    [ProtoContract]
    public class LoyaltyResult
    {
        [DataMember(Name = "programResults")]
        [ProtoMember(1)]
        public LoyaltyProgramResult[] ProgramResults { get; set; }

        /// <summary>
        /// Tag 2 is unused, and none of these members is marked as required.
        /// </summary>
        [ProtoMember(3)]
        [DataMember(Name = "comboCategories", IsRequired = false)]
        public ComboCategory[] ComboCategories { get; set; }

        [DataMember(Name = "productGiftsSKU")]
        [ProtoMember(4)]
        public List<string> ProductGiftsSKU { get; set; }
    }
}
