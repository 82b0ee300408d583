using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Framework.Common.Barcodes
{
    /// <summary>
    /// A DataMatrix barcode: a GS1 marking code (GTIN (01), serial (21) and check data), or an
    /// excise stamp of the alcohol register (150 letters and digits).
    /// </summary>
    public sealed class BarcodeDataMatrix : IBarcode
    {
        private const int EgaisMarkLength = 150;

        private readonly IReadOnlyDictionary<string, string> elements;

        public BarcodeDataMatrix(string barcodeString)
        {
            BarcodeString = barcodeString ?? throw new ArgumentNullException(nameof(barcodeString));
            elements = Gs1.TryParse(barcodeString) ?? new Dictionary<string, string>();
        }

        public string BarcodeString { get; }

        /// <summary>The GTIN (14 digits), or null.</summary>
        public string Gtin => Element("01");

        /// <summary>The serial number of the item, or null.</summary>
        public string SerialNumber => Element("21");

        /// <summary>The net weight element (3103) as written, or null.</summary>
        public string Weight => Element("3103");

        /// <summary>The code that identifies the marked item: GTIN and serial without the check data; null for no marking code.</summary>
        public string CommodityCode => IsMark() ? "01" + Gtin + "21" + SerialNumber : null;

        /// <summary>True for a GS1 marking code: it has a GTIN and a serial number.</summary>
        public bool IsMark() => Gtin != null && !string.IsNullOrEmpty(SerialNumber);

        /// <summary>True for an excise stamp of the alcohol register.</summary>
        public bool IsEgaisMark() => BarcodeString.Length == EgaisMarkLength && BarcodeString.All(char.IsLetterOrDigit);

        /// <summary>The EAN-13 inside the GTIN, when it starts with one zero.</summary>
        public bool TryGetEan13FromGtin(out string ean13)
        {
            ean13 = Gtin != null && Gtin.StartsWith("0", StringComparison.Ordinal) ? Gtin.Substring(1) : null;
            return ean13 != null;
        }

        /// <summary>The EAN-8 inside the GTIN, when it starts with six zeros.</summary>
        public bool TryGetEan8FromGtin(out string ean8)
        {
            ean8 = Gtin != null && Gtin.StartsWith("000000", StringComparison.Ordinal) ? Gtin.Substring(6) : null;
            return ean8 != null;
        }

        public override string ToString() => BarcodeString;

        private string Element(string identifier) => elements.TryGetValue(identifier, out var value) ? value : null;
    }
}
