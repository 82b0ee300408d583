namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>A reader that types its data as keyboard input, and how its input is told from typing.</summary>
    public sealed class KeyboardReaderDevice : ReaderDevice
    {
        public ReaderDeviceSetupMethod SetupMethod { get; set; }

        /// <summary>The longest pause between two characters of one read, in milliseconds.</summary>
        public uint IntercharacterTimeout { get; set; }

        public string Mask { get; set; }

        public string MaskedPrefix { get; set; }

        public string MaskedSuffix { get; set; }

        public string Regex { get; set; }

        public ReaderDeviceCaseConversion CaseConversion { get; set; }
    }
}
