/*
 * Holds the dish item whose amount is being edited, and flags it with IsAmountActive from Prepare
 * until the dialog closes.
 */
using System;
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.VmItems;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Serilog;
using Xamarin.Essentials;

namespace MinoNia.App.Core.ViewModels.Dialogs
{
    public class Amount : BaseViewModel<OrderDishItemVm>
    {
        private bool _firstTime;

        public OrderDishItemVm CurrentOrderItem { get; set; }

        public bool FirstTime
        {
            get => _firstTime;
            set => SetProperty(ref _firstTime, value);
        }

        public MvxCommand CloseCommand => new MvxCommand(DoClose);

        private async void DoClose()
        {
            // Reset before closing. The flag lives on the item passed in, so the caller sees the
            // change too.
            CurrentOrderItem.IsAmountActive = false;
            await NavigationService.Close(this);
        }

        public override void Prepare(OrderDishItemVm @params)
        {
            CurrentOrderItem = @params;
            CurrentOrderItem.IsAmountActive = true;
        }
    }
}
