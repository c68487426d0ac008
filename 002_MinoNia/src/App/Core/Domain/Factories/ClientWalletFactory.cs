/*
 * Maps a ClientWalletDto field by field onto a new ClientWallet domain object.
 */
using MinoNia.App.Core.Domain.Models;
using MinoNia.Shared.Dto;

namespace MinoNia.App.Core.Domain.Factories
{
    public static class ClientWalletFactory
    {
        public static ClientWallet Create(ClientWalletDto dto)
        {
            return new ClientWallet(dto.Id, dto.Name, dto.Balance, dto.WalletUse);
        }
    }
}
