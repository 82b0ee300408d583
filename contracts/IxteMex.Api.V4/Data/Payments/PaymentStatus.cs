namespace IxteMex.Api.V4.Data.Payments
{
    public enum PaymentStatus
    {

    }
}
