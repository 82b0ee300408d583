namespace Brarovo.Framework.Common.Barcodes
{
    /// <summary>An EAN-8 barcode: 8 digits with the check digit last.</summary>
    public sealed class BarcodeEan8 : IBarcode
    {
        public BarcodeEan8(string barcodeString)
        {
            BarcodeString = barcodeString;
        }

        public string BarcodeString { get; }

        public static bool IsValid(string barcode) => barcode != null && barcode.Length == 8 && Gs1.HasValidCheckDigit(barcode);

        public override string ToString() => BarcodeString;
    }
}
