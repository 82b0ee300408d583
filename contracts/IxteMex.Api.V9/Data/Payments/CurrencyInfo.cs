namespace IxteMex.Api.Data.Payments
{
    public class CurrencyInfo
    {
        public CurrencyInfo(decimal rate, decimal sum, object currency)
        {
            Rate = rate;
            Sum = sum;
            Currency = currency;
        }

        public decimal Rate { get; set; }

        public decimal Sum { get; set; }

        public object Currency { get; set; }
    }
}
