namespace IxteMex.Api.Data.Payments
{
    public enum PaymentItemStatus
    {
        FINISHED,
        Initial,
        NEW,
        NORMAL,
        Normal,
        NotProcessed,
        PROCESSED,
        Processed,
    }
}
