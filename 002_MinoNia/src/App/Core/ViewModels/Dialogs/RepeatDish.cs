/*
 * Dialog that shows one dish item; its command closes the dialog with true. The command is created
 * on its first read and reused after that.
 */
using MinoNia.App.Core.ViewModels.VmItems;
using MvvmCross.Commands;

namespace MinoNia.App.Core.ViewModels.Dialogs
{
    public class RepeatDish : BaseViewModel<OrderDishItemVm, bool>
    {
        public OrderDishItemVm ItemViewModel { get; set; }

        public override void Prepare(OrderDishItemVm @params)
        {
            ItemViewModel = @params;
        }

        private IMvxAsyncCommand _repeatDishCommand;
        public IMvxAsyncCommand RepeatDishCommand => _repeatDishCommand ??= new MvxAsyncCommand(() => NavigationService.Close(this, true));
    }
}
