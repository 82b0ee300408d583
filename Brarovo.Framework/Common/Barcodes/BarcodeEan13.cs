using System;
using System.Globalization;

namespace Brarovo.Framework.Common.Barcodes
{
    /// <summary>
    /// An EAN-13 barcode. One that starts with 2 is made in the restaurant: 2, a one-digit prefix
    /// (<see cref="SecondNum"/>) that tells weight goods from piece goods, the 5-digit product
    /// article, 5 digits of amount (grams for weight goods, pieces for piece goods) and the check
    /// digit.
    /// </summary>
    public sealed class BarcodeEan13 : IBarcode
    {
        private const int Length = 13;
        private const int ArticleLength = 5;
        private const int AmountLength = 5;
        private const char InternalFirstDigit = '2';

        /// <summary>The most pieces a piece-goods barcode holds.</summary>
        public const int ProductPieceAmountMax = 99999;

        private const decimal ProductWeightMax = 99.999m;

        public BarcodeEan13(string barcodeString)
        {
            if (!IsValid(barcodeString))
                throw new ArgumentException("'" + barcodeString + "' is not an EAN-13 barcode.", nameof(barcodeString));
            BarcodeString = barcodeString;
        }

        public string BarcodeString { get; }

        /// <summary>True for a barcode made in the restaurant (it starts with 2).</summary>
        public bool IsInternal => BarcodeString[0] == InternalFirstDigit;

        /// <summary>The second digit: the prefix of an internal barcode.</summary>
        public int SecondNum => BarcodeString[1] - '0';

        /// <summary>The product article of an internal barcode, as the product's number is written.</summary>
        public string ProductArticle => BarcodeString.Substring(2, ArticleLength);

        private int AmountDigits => int.Parse(BarcodeString.Substring(2 + ArticleLength, AmountLength), CultureInfo.InvariantCulture);

        /// <summary>The pieces of a piece-goods barcode.</summary>
        public int ProductAmount => AmountDigits;

        /// <summary>The weight of a weight-goods barcode, in kilograms.</summary>
        public decimal ProductWeight => AmountDigits / 1000m;

        /// <summary>The largest amount a barcode holds: kilograms with <paramref name="needDecimalEncode"/>, else pieces.</summary>
        public static decimal GetMaxAmount(bool needDecimalEncode) => needDecimalEncode ? ProductWeightMax : ProductPieceAmountMax;

        /// <summary>True for 13 digits with the right check digit.</summary>
        public static bool IsValid(string barcode) => barcode != null && barcode.Length == Length && Gs1.HasValidCheckDigit(barcode);

        /// <summary>True when the article is carried as it is by an internal barcode: exactly 5 digits.</summary>
        public static bool IsValidProductArticle(string article) =>
            Gs1.IsDigits(article) && article.Length == ArticleLength;

        /// <summary>An internal barcode for a number (such as a service cheque's); only the last 10 digits of the number are kept.</summary>
        public static BarcodeEan13 CreateInternalBarcode(int prefix, int number)
        {
            var body = (Math.Abs((long)number) % 10000000000L).ToString("D10", CultureInfo.InvariantCulture);
            return Create(prefix, body);
        }

        /// <summary>A weight-goods barcode: the article and the weight in grams.</summary>
        public static BarcodeEan13 CreateWeightBarcodeForProduct(int prefix, string productArticle, decimal amount)
        {
            if (amount < 0m || amount > ProductWeightMax)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "The weight must be from 0 to " + ProductWeightMax + " kg.");
            return CreateForProduct(prefix, productArticle, (int)Math.Round(amount * 1000m, MidpointRounding.AwayFromZero));
        }

        /// <summary>A piece-goods barcode: the article and the pieces.</summary>
        public static BarcodeEan13 CreatePieceBarcodeForProduct(int prefix, string productArticle, int amount)
        {
            if (amount < 0 || amount > ProductPieceAmountMax)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "The amount must be from 0 to " + ProductPieceAmountMax + ".");
            return CreateForProduct(prefix, productArticle, amount);
        }

        public override string ToString() => BarcodeString;

        private static BarcodeEan13 CreateForProduct(int prefix, string productArticle, int amountDigits)
        {
            if (!IsValidProductArticle(productArticle))
                throw new ArgumentException("The article must be " + ArticleLength + " digits.", nameof(productArticle));
            return Create(prefix, productArticle + amountDigits.ToString("D" + AmountLength, CultureInfo.InvariantCulture));
        }

        private static BarcodeEan13 Create(int prefix, string tenDigits)
        {
            if (prefix < 0 || prefix > 9)
                throw new ArgumentOutOfRangeException(nameof(prefix), prefix, "The prefix is one digit.");
            var digits = InternalFirstDigit + prefix.ToString(CultureInfo.InvariantCulture) + tenDigits;
            return new BarcodeEan13(digits + Gs1.CheckDigit(digits).ToString(CultureInfo.InvariantCulture));
        }
    }
}
