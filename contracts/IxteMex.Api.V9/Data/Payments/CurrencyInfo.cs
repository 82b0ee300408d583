namespace IxteMex.Api.Data.Payments
{
    public class CurrencyInfo
    {
        public CurrencyInfo(decimal rate, decimal sum, IAdditionalCurrency currency)
        {
            Rate = rate;
            Sum = sum;
            Currency = currency;
        }

        public decimal Rate { get; }

        public decimal Sum { get; }

        public IAdditionalCurrency Currency { get; }
    }
}
