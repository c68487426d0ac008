namespace MinoNia.App.Core.Domain.NetworkPrinting
{
    /// <summary>
    /// Single control bytes used in printer exchanges and ESC/GS command prefixes.
    /// </summary>
    public struct ControlHex
    {
        /// <summary>
        /// The ENQ, ACK, NAK and EOT bytes are the standard ASCII control codes.
        /// </summary>
        public const byte ENQ = 0x05; // Enquiry (0x05)
        public const byte ACK = 0x06; // Acknowledgement (0x06)
        public const byte EOT = 0x04; // End of transmission
        public const byte NAK = 0x15; // Negative acknowledge
        public const byte DLE = 0x10; // Data link escape

        public const byte ETX = 0x03; // End of text
        public const byte STX = 0x02; // Start transmission
        public const byte ESC = 0x1B; // Escape
        public const byte GS = 0x1D;  // Group separator
        public const byte LF = 0x0A;  // Line feed
    }
}
