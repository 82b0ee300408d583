namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// OrderItemStatus: enum of plug-in API V5.
    /// </summary>
    public enum OrderItemStatus
    {
        PrintWaiting,
        CookingWaiting,
        CookingPlaceTimerStarts,
        CookingFinished,
        Delivered,
        /// <summary>Modifiers can be added to the item.</summary>
        Open,
        /// <summary>A secondary component can be added to the compound item.</summary>
        Ordered
    }
}
