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
        // The not-yet-printed state under the names V5's edit checks give it (V7's NEW): modifiers and
        // components are added, items deleted and sizes changed only in it.
        /// <summary>Modifiers can be added to the item.</summary>
        Open = PrintWaiting,
        /// <summary>A secondary component can be added to the compound item.</summary>
        Ordered = PrintWaiting,
        New = PrintWaiting,
        NotPrepared = PrintWaiting,
        None = PrintWaiting
    }
}
