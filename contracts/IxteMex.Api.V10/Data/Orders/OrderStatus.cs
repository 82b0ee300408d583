namespace IxteMex.Api.Data.Orders
{
    public enum OrderStatus
    {
        BILL_PRINTED,
        BILL_REQUESTED,
        Bill,
        Closed,
        Deleted,
        NEW,
        NOT_CONFIRMED,
        New,
        OPENED,
        BILLED,
        BILL,
        NeedsProcessing,
        NOT_PAID,
    }
}
