using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Brarovo.Framework.Common.Barcodes
{
    /// <summary>
    /// A GS1-128 barcode. One made in the restaurant has a restricted-circulation GTIN (01) of "02",
    /// a 0 and the 10-digit product article, then the net weight in kilograms with 3 decimals
    /// (3103) or the count of pieces (30), and may have the expiry date (17) and the batch (10).
    /// The Code 128 of a Ukrainian excise stamp holds the stamp's series and number instead.
    /// </summary>
    public sealed class BarcodeCode128 : IBarcode
    {
        private const string InternalGtinStart = "020";
        private const int ArticleLength = 10;
        private const decimal ProductWeightMax = 999.999m;
        private const int ProductCountMax = 99999999;

        /// <summary>A Ukrainian excise stamp: its series of 4 letters and its number of 6 digits.</summary>
        private static readonly Regex UkraineMark = new Regex("^[A-Z]{4}[0-9]{6}$", RegexOptions.CultureInvariant);

        private readonly IReadOnlyDictionary<string, string> elements;

        public BarcodeCode128(string barcodeString)
        {
            BarcodeString = barcodeString ?? throw new ArgumentNullException(nameof(barcodeString));
            elements = Gs1.TryParse(barcodeString) ?? new Dictionary<string, string>();
        }

        public string BarcodeString { get; }

        private string Gtin => elements.TryGetValue("01", out var gtin) ? gtin : null;

        /// <summary>True for a barcode made in the restaurant.</summary>
        public bool IsInternal => Gtin != null && Gtin.StartsWith(InternalGtinStart, StringComparison.Ordinal);

        /// <summary>The product article of an internal barcode, without leading zeros.</summary>
        public string ProductArticle => IsInternal ? Gtin.Substring(InternalGtinStart.Length, ArticleLength).TrimStart('0') : null;

        /// <summary>The net weight in kilograms, or null when the barcode has none.</summary>
        public decimal? ProductWeight =>
            elements.TryGetValue("3103", out var weight) && Gs1.IsDigits(weight)
                ? decimal.Parse(weight, CultureInfo.InvariantCulture) / 1000m
                : null;

        /// <summary>The count of pieces, or null when the barcode has none.</summary>
        public int? ProductAmount =>
            elements.TryGetValue("30", out var count) && Gs1.IsDigits(count) && count.Length <= 8
                ? int.Parse(count, CultureInfo.InvariantCulture)
                : null;

        /// <summary>True for the code of a Ukrainian excise stamp (series and number, "ABCD123456").</summary>
        public bool IsUkraineMark() => UkraineMark.IsMatch(BarcodeString);

        /// <summary>The largest amount a barcode holds: kilograms with <paramref name="needDecimalEncode"/>, else pieces.</summary>
        public static decimal GetMaxAmount(bool needDecimalEncode) => needDecimalEncode ? ProductWeightMax : ProductCountMax;

        /// <summary>True when the article fits an internal barcode: 1 to 10 digits.</summary>
        public static bool IsValidProductArticle(string article) => Gs1.IsDigits(article) && article.Length <= ArticleLength;

        public static BarcodeCode128 CreateWeightBarcodeForProduct(string productArticle, decimal amount, DateTime? expiryDate = null, string batchNumber = null)
        {
            if (amount < 0m || amount > ProductWeightMax)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "The weight must be from 0 to " + ProductWeightMax + " kg.");
            var text = new StringBuilder(GtinElement(productArticle));
            text.Append("3103").Append(((int)Math.Round(amount * 1000m, MidpointRounding.AwayFromZero)).ToString("D6", CultureInfo.InvariantCulture));
            if (expiryDate.HasValue)
                text.Append("17").Append(expiryDate.Value.ToString("yyMMdd", CultureInfo.InvariantCulture));
            if (!string.IsNullOrEmpty(batchNumber))
                text.Append("10").Append(batchNumber);
            return new BarcodeCode128(text.ToString());
        }

        public static BarcodeCode128 CreatePieceBarcodeForProduct(string productArticle, int amount)
        {
            if (amount < 0 || amount > ProductCountMax)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "The amount must be from 0 to " + ProductCountMax + ".");
            return new BarcodeCode128(GtinElement(productArticle) + "30" + amount.ToString(CultureInfo.InvariantCulture));
        }

        public override string ToString() => BarcodeString;

        private static string GtinElement(string productArticle)
        {
            if (!IsValidProductArticle(productArticle))
                throw new ArgumentException("The article must be 1 to " + ArticleLength + " digits.", nameof(productArticle));
            var gtin = InternalGtinStart + productArticle.PadLeft(ArticleLength, '0');
            return "01" + gtin + Gs1.CheckDigit(gtin).ToString(CultureInfo.InvariantCulture);
        }
    }
}
