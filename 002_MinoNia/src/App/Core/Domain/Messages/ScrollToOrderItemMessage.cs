/*
 * Messenger message whose only data is the sender passed to the base class.
 */
using MvvmCross.Plugin.Messenger;

namespace MinoNia.App.Core.Domain.Messages
{
    public class ScrollToOrderItemMessage : MvxMessage
    {
        public ScrollToOrderItemMessage(object sender) : base(sender)
        {
        }
    }
}
