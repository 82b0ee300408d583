namespace IxteMex.Api.Data.Orders
{
    public enum OrderItemStatus
    {
        Added,
        COOKED,
        COOKING,
        NEW,
        NOT_COOKED,
        New,
        NotPrinted,
        PRINTED,
        READY,
        SERVED,
        In,
    }
}
