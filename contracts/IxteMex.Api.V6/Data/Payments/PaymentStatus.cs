namespace IxteMex.Api.Data.Payments
{
    public enum PaymentStatus
    {

    }
}
