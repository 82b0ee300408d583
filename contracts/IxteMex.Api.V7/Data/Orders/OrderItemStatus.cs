namespace IxteMex.Api.Data.Orders
{
    public enum OrderItemStatus
    {
        Added,
        BeingDelivered,
        CookingDone,
        CookingStarted,
        IN_PROGRESS,
        NEW,
        NotCooking,
        PRINTED,
        READY,
        SERVED,
    }
}
