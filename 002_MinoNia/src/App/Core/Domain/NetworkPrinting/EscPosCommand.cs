/*
 * Supplies ESC/POS byte sequences for initializing, cutting paper, four line feeds and selecting a
 * character table, and each property builds a new array on every read.
 */
using System;
using System.Text;

namespace MinoNia.App.Core.Domain.NetworkPrinting
{
    public static class EscPosCommand
    {
        private readonly static Encoding ASCII = Encoding.GetEncoding("ASCII");

        public static byte[] CutPaper => GetByteArrayFromString(ControlChar.GS + "V" + ControlChar.A + ControlChar.NULL);

        public static byte[] InitializePrinter => GetByteArrayFromString(Convert.ToChar(ControlHex.ESC) + "@");

        public static byte[] LineFeed => new byte[] { ControlHex.LF, ControlHex.LF, ControlHex.LF, ControlHex.LF };

        /// <summary>
        /// Sends ESC t with the given number, and Convert.ToByte throws OverflowException for
        /// values outside 0 to 255.
        /// </summary>
        public static byte[] CP866(int codePage) => new byte[] { ControlHex.ESC, 0x74, Convert.ToByte(codePage) };

        private static byte[] GetByteArrayFromString(string str)
        {
            char[] chars = str.ToCharArray();
            byte[] bytes = ASCII.GetBytes(chars);

            return bytes;
        }
    }
}
