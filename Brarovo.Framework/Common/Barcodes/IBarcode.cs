namespace Brarovo.Framework.Common.Barcodes
{
    /// <summary>A scanned or made barcode; its ToString gives <see cref="BarcodeString"/>.</summary>
    public interface IBarcode
    {
        /// <summary>The text of the barcode as the scanner sent it.</summary>
        string BarcodeString { get; }
    }
}
