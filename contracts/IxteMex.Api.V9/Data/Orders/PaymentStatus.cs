namespace IxteMex.Api.Data.Orders
{
    public enum PaymentStatus
    {
        New,
        Authorized,
        Paid,
        Error
    }
}
