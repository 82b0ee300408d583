namespace IxteMex.Api.V4.Data.Kitchen
{
    /// <summary>
    /// KitchenOrderItemProcessingStatus: enum of plug-in API V4.
    /// </summary>
    public enum KitchenOrderItemProcessingStatus
    {
        // The states V4's processing status converter names (V5's table).
        Paid,
        WaitingCook,
        Cooking,
        Cooked,
        Sent,
        Delivered,
        Delayed
    }
}
