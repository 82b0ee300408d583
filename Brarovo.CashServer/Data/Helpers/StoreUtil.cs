/*
 * Extracts the VAT share of a gross sum: net is the gross divided by 1 plus percent/100,
 * currency-rounded. For example, 120 at 20 percent gives net 100 and tax 20.
 */
using Brarovo.Framework.Common.Currency;

namespace Brarovo.CashServer.Data.Helpers
{
    public static class StoreUtil
    {
        private static decimal GetSumWithoutNds(decimal fullSum, decimal ndsPercent)
        {
            if (ndsPercent == 0 || fullSum == 0)
                return fullSum;
            return CurrencyHelper.CurrencySpecificFractionalMoneyRound(fullSum / (1m + (ndsPercent / 100)));
        }

        public static decimal GetSumNds(decimal fullSum, decimal ndsPercent)
        {
            return fullSum - GetSumWithoutNds(fullSum, ndsPercent);
        }
    }
}
