/*
 * Copies login settings from an AuthenticateResult into read-only properties and derives QsrMode
 * from the two default IDs.
 */
using System;
using MinoNia.Shared.Dto;
using MinoNia.Shared.Enums;

namespace MinoNia.App.Core.Domain.Models
{
    public class LoginConfiguration
    {
        public bool IsLoyaltyPlantEnabled { get; }

        public bool IsExternalLoyaltyEnabled { get; }

        public bool IsCardOnEnterEnabled { get; }

        public Guid DefaultSectionId { get; }

        public Guid DefaultTableId { get; }

        public bool RequireGuestsCount { get; }

        public bool ShowQuickMenuOnStart { get; }

        public bool IsBraratroCardEnabled { get; }

        public OrderTypeRequirement OrderTypeRequirement { get; }

        public string CurrencySymbol { get;  }

        /// <summary>
        /// True only when both default IDs are set; for example, a non-empty DefaultSectionId with
        /// an empty DefaultTableId gives false.
        /// </summary>
        public bool QsrMode => DefaultSectionId != Guid.Empty && DefaultTableId != Guid.Empty;

        /// <summary>
        /// Reads the dto's fields directly, so a null dto throws NullReferenceException; the values
        /// are taken once at construction.
        /// </summary>
        public LoginConfiguration(AuthenticateResult dto)
        {
            CurrencySymbol = dto.CurrencySymbol;
            DefaultSectionId = dto.DefaultSectionId;
            DefaultTableId = dto.DefaultTableId;
            IsCardOnEnterEnabled = dto.IsCardOnEnterEnabled;
            IsExternalLoyaltyEnabled = dto.IsExternalLoyaltyEnabled;
            IsBraratroCardEnabled = dto.IsBraratroCardEnabled;
            OrderTypeRequirement = dto.OrderTypeRequirement;
            RequireGuestsCount = dto.RequireGuestsCount;
            ShowQuickMenuOnStart = dto.ShowQuickMenuOnStart;
            IsLoyaltyPlantEnabled = dto.IsLoyaltyPlantEnabled;
        }
    }
}
