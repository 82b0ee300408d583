namespace IxteMex.Api.Data.Orders
{
    public enum OrderStatus
    {
        BILL,
        CLOSED,
        DELETED,
        NEW,
        PAYMENT_1,
    }
}
