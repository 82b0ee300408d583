using System.Linq;

namespace Brarovo.Framework.Common.Barcodes
{
    /// <summary>A PDF417 excise stamp of the alcohol register: 68 letters and digits.</summary>
    public sealed class BarcodePdf417 : IBarcode
    {
        private const int Length = 68;

        public BarcodePdf417(string barcodeString)
        {
            BarcodeString = barcodeString;
        }

        public string BarcodeString { get; }

        public static bool IsValid(string barcode) => barcode != null && barcode.Length == Length && barcode.All(char.IsLetterOrDigit);

        public override string ToString() => BarcodeString;
    }
}
