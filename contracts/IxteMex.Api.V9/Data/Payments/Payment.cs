namespace IxteMex.Api.Data.Payments
{
    public class Payment
    {
    }
}
