namespace IxteMex.Api.Data.Orders
{
    public enum OrderStatus
    {
        Billed,
        Closed,
        Bill,
        Active,
        Canceled,
        Deleted,
        New
    }
}
