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
        WITHDRAWN,
        INCOME_TRANSACTION_NOT_SENT,
        PAID,
    }
}
