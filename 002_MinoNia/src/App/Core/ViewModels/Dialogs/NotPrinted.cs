/*
 * Shows a dialog for the dish item passed to Prepare and keeps it in ItemVm for binding.
 * CloseCommand closes the dialog without a result.
 */
using MinoNia.App.Core.ViewModels.VmItems;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels.Dialogs
{
    public class NotPrinted : BaseViewModel<OrderDishItemVm>
    {
        public OrderDishItemVm ItemVm { get; set; }

        public MvxCommand CloseCommand => new MvxCommand(DoClose);

        private async void DoClose()
        {
            await NavigationService.Close(this);
        }

        public override void Prepare(OrderDishItemVm parameter)
        {
            ItemVm = parameter;
        }
    }
}
