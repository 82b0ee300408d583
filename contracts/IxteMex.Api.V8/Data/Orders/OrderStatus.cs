namespace IxteMex.Api.Data.Orders
{
    public enum OrderStatus
    {
        Bill,
        Closed,
        Deleted,
        New,
    }
}
