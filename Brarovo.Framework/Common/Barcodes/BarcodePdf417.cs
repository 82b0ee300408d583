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

        /// <summary>
        /// The alcohol code a stamp carries: the 12 characters after its first 3 are the code in base 36
        /// (digits, then Latin letters), written out as 19 decimal digits; null for a text that is not
        /// such a stamp.
        /// </summary>
        public static string TryGetEgaisAlcCode(string barcode)
        {
            if (!IsValid(barcode))
                return null;
            long code = 0; // 36^12 fits in a long
            foreach (var c in barcode.Substring(3, 12).ToUpperInvariant())
            {
                var digit = c <= '9' ? c - '0' : c - 'A' + 10;
                if (digit < 0 || digit >= 36)
                    return null;
                code = code * 36 + digit;
            }
            return code.ToString().PadLeft(19, '0');
        }

        public override string ToString() => BarcodeString;
    }
}
