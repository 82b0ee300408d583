using System;

namespace Brarovo.Framework.Common.Barcodes
{
    public static class BarcodeHelper
    {
        /// <summary>
        /// The barcode of the text, by its form: EAN-13, EAN-8, a GS1 marking code or excise stamp
        /// (DataMatrix), another GS1 element string or a Ukrainian excise stamp (Code 128), an alcohol
        /// stamp (PDF417), else an arbitrary barcode.
        /// </summary>
        public static IBarcode Parse(string barcode)
        {
            if (string.IsNullOrEmpty(barcode))
                throw new ArgumentException("A barcode cannot be empty.", nameof(barcode));
            if (BarcodeEan13.IsValid(barcode))
                return new BarcodeEan13(barcode);
            if (BarcodeEan8.IsValid(barcode))
                return new BarcodeEan8(barcode);
            var dataMatrix = new BarcodeDataMatrix(barcode);
            if (dataMatrix.IsMark() || dataMatrix.IsEgaisMark())
                return dataMatrix;
            var code128 = new BarcodeCode128(barcode);
            if (dataMatrix.Gtin != null || code128.IsUkraineMark())
                return code128;
            if (BarcodePdf417.IsValid(barcode))
                return new BarcodePdf417(barcode);
            return new ArbitraryBarcode(barcode);
        }
    }
}
