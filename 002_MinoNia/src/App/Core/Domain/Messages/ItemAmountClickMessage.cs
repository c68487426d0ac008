/*
 * Messenger message raised by an order dish item, which is both the sender and Item;
 * ShowRepeatDialog starts false.
 */
using MinoNia.App.Core.ViewModels.VmItems;
using MvvmCross.Plugin.Messenger;

namespace MinoNia.App.Core.Domain.Messages
{
    public class ItemAmountClickMessage : MvxMessage
    {
        public OrderDishItemVm Item { get; set; }
        public bool ShowRepeatDialog { get; set; } = false;

        public ItemAmountClickMessage(OrderDishItemVm sender) : base(sender)
        {
            Item = sender;
        }
    }
}
