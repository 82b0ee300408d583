namespace IxteMex.Api.Data.Orders
{
    public enum OrderStatus
    {
        BILL,
        Bill,
        CLOSED,
        Closed,
        DELETED,
        DELETED_WITHOUT_PRINTING,
        Deleted,
        NEW,
        PAYMENT_1,
    }
}
