namespace IxteMex.Api.Data.Kitchen
{
    /// <summary>
    /// The first seven are the order item processing statuses (Extensions/KitchenOrderItemExtensions.cs),
    /// the upper-case ones the cooking scenario statuses (Extensions/CookingScenarioExtensions.cs, KitchenStatusInfo).
    /// </summary>
    public enum KitchenOrderItemProcessingStatus
    {
        AwaitingCooking,
        Closed,
        Cooking,
        Deleted,
        FinallyCooked,
        Ready,
        Served,
        AWAITING_GUEST_CONFIRMATION,
        NEW,
        PROCESSED,
        ON_THE_WAY,
        CANCELLED,
    }
}
