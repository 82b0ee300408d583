/*
 * Additional currency with its exchange rate and a sum that can be changed.
 */
using Brarovo.Framework.Attributes.JetBrains;

namespace Brarovo.CashServer.Services.Data
{
    public sealed class CurrencyInfo
    {
        public IAdditionalCurrency Currency { get; [UsedImplicitly] init; }

        public decimal Rate { get; [UsedImplicitly] init; }

        [UsedImplicitly]
        public decimal Sum { get; set; }

        private CurrencyInfo()
        { }

        public CurrencyInfo(IAdditionalCurrency currency, decimal rate)
        {
            Currency = currency;
            Rate = rate;
        }

        /// <summary>
        /// The currency reference, rate and sum are copied into a new instance, so setting Sum on
        /// the copy leaves the original unchanged.
        /// </summary>
        public CurrencyInfo Copy()
        {
            return new CurrencyInfo(Currency, Rate)
            {
                Sum = Sum
            };
        }
    }
}
