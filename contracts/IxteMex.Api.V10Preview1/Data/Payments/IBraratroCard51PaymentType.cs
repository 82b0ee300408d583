namespace IxteMex.Api.Data.Payments
{
    public interface IBraratroCard51PaymentType
    {
    }
}
