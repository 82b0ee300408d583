using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class CurrencyInfo
    {
        public CurrencyInfo(decimal rate, decimal sum, IAdditionalCurrency currency)
        {
            Rate = rate;
            Sum = sum;
            Currency = currency;
        }

        public decimal Sum { get; set; }
        public decimal Rate { get; set; }
        public IAdditionalCurrency Currency { get; }
    }
}
