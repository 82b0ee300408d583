namespace IxteMex.Api.Data.Orders
{
    public enum OrderStatus
    {
        BILL,
        BILLED,
        BILL_PRINTED,
        BILL_REQUESTED,
        Bill,
        CLOSED,
        Closed,
        Deleted,
        NEW,
        NOT_CONFIRMED,
        NOT_PRINTED,
        New,
        None,
        OPENED,
        Prebill,
        Processed,
        NeedsProcessing,
        NOT_PAID,
        ReadyToPay,
    }
}
