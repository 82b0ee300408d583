namespace IxteMex.Api.Data.Orders
{
    public enum OrderItemStatus
    {
        NEW,
        ACCEPTED,
        COOKING,
        COOKED,
        SERVED,
        Added
    }
}
