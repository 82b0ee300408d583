namespace Brarovo.Framework.Common.Print.VirtualTape.ParsedElements
{
    /// <summary>A QR code of the virtual tape.</summary>
    public sealed class QrCodeElement
    {
        /// <param name="qrCode">The text the code holds.</param>
        /// <param name="align">"left", "center" or "right".</param>
        /// <param name="correction">The error correction: "low", "medium", "high" or "ultra".</param>
        /// <param name="size">The size: "tiny", "small", "normal", "large" or "extralarge".</param>
        public QrCodeElement(string qrCode, string align, string correction, string size)
        {
            QrCode = qrCode;
            Align = align;
            Correction = correction;
            Size = size;
        }

        public string QrCode { get; }

        public string Align { get; }

        public string Correction { get; }

        public string Size { get; }
    }
}
