using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Currency and currency rate info
    /// </summary>
    [DataClass("CurrencyRateInfo")]
    public class CurrencyRateInfo
    {
        /// <summary>
        /// Валюта
        /// </summary>
        private CurrencyEntity currency;

        /// <summary>
        /// Валюта
        /// </summary>
        public CurrencyEntity Currency
        {
            get { return currency; }
            set { currency = value; }
        }

        /// <summary>
        /// Курс валюты
        /// </summary>
        private decimal? currencyRate;

        /// <summary>
        /// Курс валюты
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public decimal? CurrencyRate
        {
            // Inside this class the name CurrencyRate means this property and hides the type of
            // the same name, so refer to that type as Brarovo.Data.CurrencyRate here.
            get { return currencyRate; }
            set { currencyRate = value; }
        }
    }
}
