namespace IxteMex.Api.Data.Orders
{
    public enum OrderStatus
    {
        BILL,
        Bill,
        Closed,
        Deleted,
        NEW,
        New,
    }
}
