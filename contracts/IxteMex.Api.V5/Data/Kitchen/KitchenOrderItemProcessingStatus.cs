namespace IxteMex.Api.V5.Data.Kitchen
{
    /// <summary>
    /// KitchenOrderItemProcessingStatus: enum of plug-in API V5.
    /// </summary>
    public enum KitchenOrderItemProcessingStatus
    {
        Paid,
        WaitingCook,
        Cooking,
        Cooked,
        Sent,
        Delivered,
        Delayed
    }
}
