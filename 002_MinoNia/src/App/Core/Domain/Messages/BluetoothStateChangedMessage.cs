/*
 * Messenger message for a Bluetooth state change, carrying Enabled and Disabled as two independent
 * flags set by the publisher.
 */
using MvvmCross.Plugin.Messenger;

namespace MinoNia.App.Core.Domain.Messages
{
    public class BluetoothStateChangedMessage : MvxMessage
    {
        public bool Enabled { get; set; }

        public bool Disabled { get; set; }

        public BluetoothStateChangedMessage(object sender) : base(sender)
        {
        }
    }
}
