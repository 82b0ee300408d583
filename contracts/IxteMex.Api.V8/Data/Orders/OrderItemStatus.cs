namespace IxteMex.Api.Data.Orders
{
    public enum OrderItemStatus
    {
        Added,
        COOKED,
        NEW,
        SENT_TO_COOK,
        SERVED,
        TO_COOK,
    }
}
