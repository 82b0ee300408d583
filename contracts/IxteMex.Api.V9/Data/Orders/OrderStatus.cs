namespace IxteMex.Api.Data.Orders
{
    public enum OrderStatus
    {
        Active,
        Bill,
        Paid,
        Billed,
        New,
        Cooking,
        Closed,
        NEW,
        BILL,
        Canceled,
        Deleted
    }
}
