using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Currency;

namespace Brarovo.Framework.Common
{
    /// <summary>Percent, VAT and splitting arithmetic on sums of money.</summary>
    public static class MoneyUtils
    {
        /// <summary>The given percent of a sum: 20 percent of 100 is 20.</summary>
        public static decimal GetPercentOfSum(decimal sum, decimal percent)
        {
            return sum * percent / 100m;
        }

        /// <summary>The VAT included in a sum: 120 at 20 percent holds 20.</summary>
        public static decimal GetVatSum(decimal sumWithVat, decimal vatPercent)
        {
            return sumWithVat * vatPercent / (100m + vatPercent);
        }

        /// <summary>A sum with its included VAT taken out: 120 at 20 percent gives 100.</summary>
        public static decimal GetSumWithoutVat(this decimal sumWithVat, decimal vatPercent)
        {
            return sumWithVat - GetVatSum(sumWithVat, vatPercent);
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
    }
}
