/*
 * Returns the outcome of a sign-in to the client as a protobuf message. It holds a status, the
 * user's id and name, restaurant details, version strings and a token, along with the sections,
 * order types and feature switches the client reads after sign-in.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using MinoNia.Shared.Enums;

namespace MinoNia.Shared.Dto
{
    /// <summary>
    /// With AsReferenceDefault = false, members of this type are written in full rather than as
    /// tracked references, unless a member asks otherwise.
    /// </summary>
    [ProtoContract(AsReferenceDefault = false)]
    public class AuthenticateResult
    {
        [ProtoMember(1)]
        public AuthenticateStatus Status { get; set; }

        [ProtoMember(2)]
        public Guid UserId { get; set; }

        [ProtoMember(3)]
        public string Name { get; set; }

        [ProtoMember(4)]
        public bool IsLoyaltyPlantEnabled { get; set; }

        [ProtoMember(5)]
        public bool IsSessionOpen { get; set; }

        [ProtoMember(6)]
        public string Pin { get; set; }

        /// <summary>
        /// Tag numbers skip values such as 7, 9 and 13. Tags, not names, identify fields on the
        /// wire, so a new member needs a number that isn't already listed here.
        /// </summary>
        [ProtoMember(8)]
        public List<Section> Sections { get; set; }

        [ProtoMember(10)]
        public string RestoName { get; set; }

        [ProtoMember(11)]
        public string BraratroVersion { get; set; }

        [ProtoMember(12)]
        public string PluginVersion { get; set; }

        [ProtoMember(14)]
        public string Token { get; set; }

        [ProtoMember(15)]
        public string RestoId { get; set; }

        [ProtoMember(34)]
        public bool IsBraratroCardEnabled { get; set; }

        [ProtoMember(35)]
        public OrderTypeRequirement OrderTypeRequirement { get; set; }

        [ProtoMember(36)]
        public List<OrderTypeDto> OrderTypes { get; set; }

        [ProtoMember(38)]
        public bool RequireGuestsCount { get; set; }

        [ProtoMember(42)]
        public bool ShowQuickMenuOnStart { get; set; }

        [ProtoMember(43)]
        public string CurrencySymbol { get; set; }

        [ProtoMember(48)]
        public bool IsExternalLoyaltyEnabled { get; set; }

        [ProtoMember(49)]
        public bool IsCardOnEnterEnabled { get; set; }

        [ProtoMember(50)]
        public Guid DefaultSectionId { get; set; }

        [ProtoMember(51)]
        public Guid DefaultTableId { get; set; }
    }
}
