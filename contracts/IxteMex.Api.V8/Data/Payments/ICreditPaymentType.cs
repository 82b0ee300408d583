namespace IxteMex.Api.Data.Payments
{
    public interface ICreditPaymentType
    {
    }
}
