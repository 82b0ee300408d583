namespace Brarovo.Framework.Common.Print.VirtualTape.Drivers
{
    /// <summary>The control bytes that start and end the ESC/POS commands the drivers write.</summary>
    public static class ESC_POS
    {
        /// <summary>ESC, the first byte of the ESC commands (ESC a n: justification).</summary>
        public const byte KEYWORD_ESC = 0x1B;

        /// <summary>GS, the first byte of the GS commands (GS h, GS w, GS H, GS ( k).</summary>
        public const byte KEYWORD_GS = 0x1D;

        /// <summary>LF: prints the buffer and feeds one line.</summary>
        public const byte LINE_FEED = 0x0A;
    }
}
