namespace IxteMex.Api.Data.Orders
{
    public enum OrderStatus
    {
        Bill,
        New,
        Closed
    }
}
