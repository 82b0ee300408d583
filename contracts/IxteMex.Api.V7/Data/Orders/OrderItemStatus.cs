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
        New,
        NotCooking,
        NotPrinted,
        PRINTED,
        Printed,
        READY,
        SERVED,
    }
}
