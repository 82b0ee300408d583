using System;
using System.Globalization;

namespace Brarovo.Framework.Common
{
    /// <summary>Amounts of goods: kept to grams (3 fractional digits), shown without trailing zeros.</summary>
    public static class DecimalUtils
    {
        /// <summary>The fractional digits an amount or weight is kept with.</summary>
        public const int WeightDigits = 3;

        public const decimal IntegralZero = 0m;

        public const decimal IntegralOne = 1m;

        /// <summary>The number as a decimal (100.ToDecimal() is 100m).</summary>
        public static decimal ToDecimal(this int value) => value;

        public static bool IsIntegral(this decimal value) => decimal.Truncate(value) == value;

        /// <summary>The same value without trailing zeros of its scale (0.0100 gives 0.01).</summary>
        public static decimal Normalize(this decimal value) => value / 1.000000000000000000000000000000000m;

        /// <summary>The value rounded to grams, a midpoint away from zero.</summary>
        public static decimal WeightRound(this decimal value) => Math.Round(value, WeightDigits, MidpointRounding.AwayFromZero);

        /// <summary>The integer part of an amount with the group separators of the culture ("1 234").</summary>
        public static string GetFormattedIntegerAmountPart(decimal amount, CultureInfo culture = null)
        {
            var integerPart = decimal.Truncate(amount);
            var text = integerPart.ToString("N0", culture ?? CultureInfo.CurrentCulture);
            // -0.5 has the integer part 0, which loses its sign.
            return amount < 0m && integerPart == 0m ? (culture ?? CultureInfo.CurrentCulture).NumberFormat.NegativeSign + text : text;
        }

        /// <summary>
        /// The fractional part of an amount with the decimal separator of the culture and without
        /// trailing zeros (",25" for 1.250); empty for a whole amount.
        /// </summary>
        public static string GetFormattedFractionalAmountPart(decimal amount, CultureInfo culture = null)
        {
            var fraction = Math.Abs(amount - decimal.Truncate(amount));
            if (fraction == 0m)
                return string.Empty;
            var digits = fraction.ToString("0.###############", CultureInfo.InvariantCulture).Substring(2);
            return (culture ?? CultureInfo.CurrentCulture).NumberFormat.NumberDecimalSeparator + digits;
        }

        /// <summary>A weight split into <paramref name="parts"/> parts to grams that add up to it, the first parts taking the remainder.</summary>
        public static decimal[] SplitWeight(this decimal weight, int parts)
        {
            if (parts <= 0)
                throw new ArgumentOutOfRangeException(nameof(parts), parts, "The count of parts must be positive.");
            var result = new decimal[parts];
            var part = Math.Truncate(weight / parts * 1000m) / 1000m;
            var remainder = weight - part * parts;
            const decimal gram = 0.001m;
            for (var i = 0; i < parts; i++)
            {
                var extra = remainder >= gram ? gram : remainder <= -gram ? -gram : 0m;
                result[i] = part + extra;
                remainder -= extra;
            }
            result[parts - 1] += remainder;
            return result;
        }

        /// <summary>
        /// A weight split in two in the proportion <paramref name="share"/> : <paramref name="total"/>:
        /// the share to grams first, then the rest, the two adding up to the weight.
        /// </summary>
        public static decimal[] SplitWeight(decimal weight, decimal share, decimal total)
        {
            if (total == 0m)
                throw new ArgumentOutOfRangeException(nameof(total), total, "The total cannot be zero.");
            var first = WeightRound(weight * share / total);
            return new[] { first, weight - first };
        }
    }
}
