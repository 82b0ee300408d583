namespace IxteMex.Api.Data.Payments
{
    public class CurrencyInfo
    {
    }
}
