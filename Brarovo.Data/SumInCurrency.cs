using JetBrains.Annotations;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Class containing sum in some currency
    /// </summary>
    [DataClass("SumInCurrency")]
    public class SumInCurrency
    {
        /// <summary>
        /// Protected. An empty instance has all four values null.
        /// </summary>
        protected SumInCurrency() {
        }

        /// <summary>
        /// Assigns through the properties, none of which validate, so any argument may be null.
        /// </summary>
        public SumInCurrency( decimal? sum, decimal? originalSum, CurrencyEntity currency, decimal? currencyRate ) {
                Sum = sum;
                OriginalSum = originalSum;
                Currency = currency;
                CurrencyRate = currencyRate;
        }

        /// <summary>
        /// Sum
        /// </summary>
        private decimal? sum;

        /// <summary>
        /// Sum
        /// </summary>
        public decimal? Sum
        {
            get { return sum; }
            set { sum = value; }
        }

        /// <summary>
        /// Initial sum before rounding in customer's currency
        /// </summary>
        private decimal? originalSum;

        /// <summary>
        /// Initial sum before rounding in customer's currency
        /// </summary>
        public decimal? OriginalSum
        {
            // Nothing here rounds. Sum and OriginalSum are set independently of each other.
            get { return originalSum; }
            set { originalSum = value; }
        }

        /// <summary>
        /// Order currency
        /// </summary>
        private CurrencyEntity currency;

        /// <summary>
        /// Order currency
        /// </summary>
        public CurrencyEntity Currency
        {
            get { return currency; }
            set { currency = value; }
        }

        /// <summary>
        /// Order currency rate in RUR
        /// </summary>
        private decimal? currencyRate;

        /// <summary>
        /// Order currency rate in RUR
        /// </summary>
        public decimal? CurrencyRate
        {
            // Per the summary, this is the rate of Currency against RUR. Null means no rate was
            // supplied.
            get { return currencyRate; }
            set { currencyRate = value; }
        }
    }
}
