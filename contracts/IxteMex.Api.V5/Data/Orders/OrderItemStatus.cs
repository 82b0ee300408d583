namespace IxteMex.Api.V5.Data.Orders
{
    public enum OrderItemStatus
    {
        PrintWaiting,
        CookingWaiting,
        CookingPlaceTimerStarts,
        CookingFinished,
        Delivered
    }
}
