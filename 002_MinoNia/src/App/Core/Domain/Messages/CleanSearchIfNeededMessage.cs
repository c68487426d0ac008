/*
 * Messenger message with no payload, so subscribers act only on its arrival and sender.
 */
using MvvmCross.Plugin.Messenger;

namespace MinoNia.App.Core.Domain.Messages
{
    public class CleanSearchIfNeededMessage : MvxMessage
    {
        public CleanSearchIfNeededMessage(object sender) : base(sender)
        {
        }
    }
}
