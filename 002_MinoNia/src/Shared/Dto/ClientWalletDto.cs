/*
 * A wallet update that also carries the client wallet's id, name and balance, all set by its
 * constructor.
 */
using System;

namespace MinoNia.Shared.Dto
{
    public class ClientWalletDto : WalletUpdateDto
    {
        public ClientWalletDto(Guid id, string name, decimal balance)
        {
            Id = id;
            Name = name;
            Balance = balance;
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
        public decimal Balance { get; set; }
    }
}
