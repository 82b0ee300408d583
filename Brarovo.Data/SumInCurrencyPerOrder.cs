using System;

using JetBrains.Annotations;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Class containing sum in some currency
    /// </summary>
    [DataClass("SumInCurrencyPerOrder")]
    public class SumInCurrencyPerOrder : SumInCurrency
    {
        protected SumInCurrencyPerOrder() {
        }

        /// <summary>
        /// The base constructor sets the four sum fields first, and then OrderId is set. OrderId
        /// may be null.
        /// </summary>
        public SumInCurrencyPerOrder( decimal? sum, decimal? originalSum, CurrencyEntity currency, decimal? currencyRate, Guid? orderId ) : base( sum, originalSum, currency, currencyRate) {
            OrderId = orderId;
        }

        /// <summary>
        /// Current sum currency-related order
        /// </summary>
        private Guid? orderId;

        /// <summary>
        /// Current sum currency-related order
        /// </summary>
        public Guid? OrderId
        {
            get { return orderId; }
            set { orderId = value; }
        }
    }
}
