namespace Brarovo.Framework.Common.Barcodes
{
    /// <summary>A barcode of no known kind; products can still carry it as their own code.</summary>
    public sealed class ArbitraryBarcode : IBarcode
    {
        public ArbitraryBarcode(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public string BarcodeString => Value;

        public override string ToString() => Value;
    }
}
