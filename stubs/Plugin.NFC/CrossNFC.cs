// Stand-in for Plugin.NFC, the phone's NFC reader: a device stand-in for a machine with no reader,
// so it is neither available nor enabled and no tag is ever read.
using System;

namespace Plugin.NFC
{
    public class NFCNdefRecord
    {
        public string Message { get; set; }
    }

    public interface ITagInfo
    {
        byte[] Identifier { get; }
        NFCNdefRecord[] Records { get; }
    }

    public delegate void NdefMessageReceivedEventHandler(ITagInfo tagInfo);

    public interface INFC
    {
        bool IsAvailable { get; }
        bool IsEnabled { get; }
        void StartListening();
        void StopListening();
        event NdefMessageReceivedEventHandler OnMessageReceived;
    }

    public static class CrossNFC
    {
        public static INFC Current { get; } = new NoReader();

        private class NoReader : INFC
        {
            public bool IsAvailable => false;
            public bool IsEnabled => false;
            public void StartListening() => throw new InvalidOperationException("This machine has no NFC reader");
            public void StopListening() { }
            public event NdefMessageReceivedEventHandler OnMessageReceived { add { } remove { } }
        }
    }
}
