using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.CurrencyRates
{
    /// <summary>
    /// The rate of one additional currency over a period: DateFrom included, DateTo excluded.
    /// Two rates are equal when currency, rate and period are.
    /// </summary>
    internal sealed class CurrencyRate : IEquatable<CurrencyRate>
    {
        private readonly IAdditionalCurrency currency;
        private readonly decimal rate;
        private readonly DateTime dateFrom;
        private readonly DateTime dateTo;

        /// <summary>
        /// For the serializer.
        /// </summary>
        private CurrencyRate()
        {
        }

        /// <summary>
        /// A rate or date the server leaves unset is taken as its default, as CurrencyRateDto says.
        /// </summary>
        public CurrencyRate(CurrencyRateDto rateDto, IAdditionalCurrency currency)
        {
            if (rateDto == null)
                throw new ArgumentNullException(nameof(rateDto));
            if (currency == null)
                throw new ArgumentNullException(nameof(currency));

            this.currency = currency;
            rate = rateDto.Rate.GetValueOrDefault();
            dateFrom = rateDto.DateFrom.GetValueOrDefault();
            dateTo = rateDto.DateTo.GetValueOrDefault();
        }

        public IAdditionalCurrency Currency => currency;

        public decimal Rate => rate;

        public DateTime DateFrom => dateFrom;

        public DateTime DateTo => dateTo;

        public bool Equals(CurrencyRate other)
        {
            if (ReferenceEquals(other, null))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return currency.Id == other.currency.Id && rate == other.rate && dateFrom == other.dateFrom && dateTo == other.dateTo;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CurrencyRate);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hash = currency.Id.GetHashCode();
                hash = hash * 397 ^ rate.GetHashCode();
                hash = hash * 397 ^ dateFrom.GetHashCode();
                return hash * 397 ^ dateTo.GetHashCode();
            }
        }
    }
}
