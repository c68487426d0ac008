/*
 * Wraps a client wallet for display on the guest info page, exposing its name and its balance
 * formatted as money with currency.
 */
using System;
using MinoNia.App.Core.Domain.Models;
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.ViewModels.Pages;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels.VmItems
{
    public class WalletItemVm : MvxNotifyPropertyChanged
    {
        private readonly GuestInfoPage _context;

        public WalletItemVm(ClientWallet wallet, GuestInfoPage context)
        {
            Wallet = wallet;
            // A null context is rejected at construction.
            _context = context ?? throw new ArgumentNullException(nameof(context));
        }

        private ClientWallet Wallet { get; }
        public string Name => Wallet.Name;
        public string Balance => Wallet.Balance.ConvertAsMoneyWithCurrency();
    }
}
