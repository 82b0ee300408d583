namespace Brarovo.Framework.Common.Barcodes
{
    public static class BarcodeConstants
    {
        /// <summary>The GS1 group separator (FNC1, ASCII GS) that ends variable-length data in a scanned GS1 code.</summary>
        public const int Gs1Mark = 0x1D;
    }
}
