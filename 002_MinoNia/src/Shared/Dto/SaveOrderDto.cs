/*
 * Pairs the Order as it was (Original) with a SavedOrder holding the changes, plus flags and
 * settings for printing.
 */
using ProtoBuf;

namespace MinoNia.Shared.Dto
{
    [ProtoContract(AsReferenceDefault = true)]
    public class SaveOrderDto
    {
        [ProtoMember(1)]
        public bool NeedToPrintBillCheque { get; set; }

        [ProtoMember(2)]
        public Order Original { get; set; }

        [ProtoMember(3)]
        public SavedOrder Changed { get; set; }

        [ProtoMember(4)]
        public string PrinterIpAddress { get; set; }

        /// <summary>
        /// A string value, so any numeric use has to parse it first.
        /// </summary>
        [ProtoMember(6)]
        public string BluetoothPrinterChartersPerLine { get; set; }

        [ProtoMember(7)]
        public bool MobilePrintAvaliable { get; set; }
    }
}
