/*
 * Snapshot of a client wallet in which Id, Name and Balance are set once and the nullable
 * WalletUse can only be changed inside the class.
 */
using System;
using MinoNia.App.Core.Infrastructure;
using MinoNia.Shared.Dto;

namespace MinoNia.App.Core.Domain.Models
{
    public class ClientWallet
    {
        public Guid Id { get; }

        public string Name { get; }

        public decimal Balance { get; }

        public bool? WalletUse { get; private set; }

        private readonly IPluginHttpContext _httpContext = new PluginHttpContext().Strategy<JsonStrategy>();

        public ClientWallet(Guid id, string name, decimal balance, bool? walletUse)
        {
            Id = id;
            Name = name;
            Balance = balance;
            WalletUse = walletUse;
        }

        /// <summary>
        /// Packs only WalletUse into the update DTO and leaves out Id, Name and Balance.
        /// </summary>
        private WalletUpdateDto ToWalletUpdateDto() => new WalletUpdateDto()
            {
                WalletUse = WalletUse
            };
    }
}
