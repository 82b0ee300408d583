namespace IxteMex.Api.Data.Orders
{
    public enum OrderItemStatus
    {
        NEW,
        ACCEPTED,
        COOKING,
        COOKED,
        SERVED,
        NotCooking,
        New,
        Added,
        In,
        CookingCompleted,
        Served,
        PrintedNotCooking,
        CookingStarted,
        NOT_READY
    }
}
