/*
 * Reply holding either an error message or a loyalty result with client wallets. Each non-default
 * constructor fills one side and leaves the other null.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace MinoNia.Shared.Dto
{
    public class BraratroWaiterLoyaltyResult
    {
        public BraratroWaiterLoyaltyResult()
        {
        }

        public BraratroWaiterLoyaltyResult(string error)
        {
            if (string.IsNullOrWhiteSpace(error))
            {
                throw new ArgumentException("error");
            }
            ErrorMessage = error;
        }

        public BraratroWaiterLoyaltyResult(LoyaltyResult loyalty, IEnumerable<ClientWalletDto> clientWallets)
        {
            LoyaltyResult = loyalty;
            // ToList copies the wallets into a new list, and a null sequence throws
            // ArgumentNullException.
            UserWallets = clientWallets.ToList();
        }

        public LoyaltyResult LoyaltyResult { get; set; }

        public string ErrorMessage { get; set; }

        public List<ClientWalletDto> UserWallets { get; set; }
    }
}
