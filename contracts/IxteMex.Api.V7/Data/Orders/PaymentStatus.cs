namespace IxteMex.Api.Data.Orders
{
    public enum PaymentStatus
    {
        DELETED,
        NOT_PROCESSED,
        PROCESSED,
        REFUNDED,
    }
}
