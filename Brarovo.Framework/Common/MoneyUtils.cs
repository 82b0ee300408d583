using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarovo.Framework.Common.Currency;

namespace Brarovo.Framework.Common
{
    /// <summary>Percent, VAT and splitting arithmetic on sums of money.</summary>
    public static class MoneyUtils
    {
        /// <summary>The given percent of a sum: 20 percent of 100 is 20.</summary>
        public static decimal GetPercentOfSum(this decimal sum, decimal percent)
        {
            return sum * percent / 100m;
        }

        /// <summary>The VAT included in a sum: 120 at 20 percent holds 20.</summary>
        public static decimal GetVatSum(this decimal sumWithVat, decimal vatPercent)
        {
            return sumWithVat * vatPercent / (100m + vatPercent);
        }

        /// <summary>A sum with its included VAT taken out: 120 at 20 percent gives 100.</summary>
        public static decimal GetSumWithoutVat(this decimal sumWithVat, decimal vatPercent)
        {
            return sumWithVat - GetVatSum(sumWithVat, vatPercent);
        }

        /// <summary>
        /// A sum rounded to <paramref name="precision"/> fractional digits and, when
        /// <paramref name="minimumDenomination"/> is above zero, to a whole number of it; a midpoint
        /// goes away from zero (1.005 to 2 digits gives 1.01; 12.30 with 0.50 gives 12.50).
        /// </summary>
        public static decimal MoneyRound(this decimal sum, int precision, decimal minimumDenomination)
        {
            var rounded = Math.Round(sum, Math.Max(precision, 0), MidpointRounding.AwayFromZero);
            return minimumDenomination > 0m
                ? Math.Round(rounded / minimumDenomination, MidpointRounding.AwayFromZero) * minimumDenomination
                : rounded;
        }

        /// <summary>A sum, rounded by <see cref="MoneyRound"/>, with <paramref name="precision"/> fractional digits and the group separators of the current culture.</summary>
        public static string MoneyToString(this decimal sum, int precision, decimal minimumDenomination)
        {
            var digits = Math.Max(precision, 0);
            return sum.MoneyRound(digits, minimumDenomination).ToString("N" + digits, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// As <see cref="MoneyToString(decimal, int, decimal)"/>, with the currency sign before the sum, or after
        /// it when <paramref name="currencyAfterSum"/>; no sign when it is empty.
        /// </summary>
        public static string MoneyToStringWithCulture(this decimal sum, int precision, decimal minimumDenomination, string currencySign, bool currencyAfterSum)
        {
            var text = sum.MoneyToString(precision, minimumDenomination);
            if (string.IsNullOrEmpty(currencySign))
                return text;
            return currencyAfterSum ? text + " " + currencySign : currencySign + " " + text;
        }

        /// <summary>
        /// Splits a sum into <paramref name="count"/> parts rounded to what the currency can pay, the
        /// parts differing by one step at most and adding up to the sum.
        /// </summary>
        public static decimal[] SplitWithMoneyRound(this decimal sum, int count)
        {
            if (count <= 0)
                throw new ArgumentOutOfRangeException(nameof(count), count, "Count must be positive.");
            return Enumerable.Repeat(1m, count).ToArray().CurrencySpecificDistributeUniformly(sum).ToArray();
        }

        /// <summary>
        /// Splits a sum in proportion to <paramref name="proportions"/>, each part rounded to
        /// <paramref name="digits"/> fractional digits, the parts adding up exactly to the sum.
        /// </summary>
        public static decimal[] DistributeUniformly(IReadOnlyList<decimal> proportions, decimal sum, int digits)
        {
            if (proportions == null)
                throw new ArgumentNullException(nameof(proportions));
            var result = new decimal[proportions.Count];
            var total = proportions.Sum();
            var weightSoFar = 0m;
            var given = 0m;
            for (var i = 0; i < result.Length; i++)
            {
                weightSoFar += proportions[i];
                var runningTotal = i == result.Length - 1
                    ? sum
                    : Math.Round(total == 0m ? sum * (i + 1) / result.Length : sum * weightSoFar / total, digits, MidpointRounding.AwayFromZero);
                result[i] = runningTotal - given;
                given = runningTotal;
            }
            return result;
        }

        /// <summary>
        /// As <see cref="DistributeUniformly(IReadOnlyList{decimal}, decimal, int)"/>, to thousandths: an item amount's
        /// precision (its smallest part is 0.001), which is what its callers split.
        /// </summary>
        public static decimal[] DistributeUniformly(this IReadOnlyList<decimal> proportions, decimal sum) => DistributeUniformly(proportions, sum, 3);
    }
}
