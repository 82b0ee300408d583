namespace IxteMex.Api.Data.Payments
{
    public interface IPayment
    {
    }
}
