namespace IxteMex.Api.V5.Data.Kitchen
{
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
