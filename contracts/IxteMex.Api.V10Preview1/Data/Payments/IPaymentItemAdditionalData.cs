namespace IxteMex.Api.Data.Payments
{
    public interface IPaymentItemAdditionalData
    {
    }
}
