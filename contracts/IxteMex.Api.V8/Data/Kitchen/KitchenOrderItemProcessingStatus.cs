namespace IxteMex.Api.Data.Kitchen
{
    public enum KitchenOrderItemProcessingStatus
    {
        AwaitingCooking,
        Closed,
        Cooking,
        Deleted,
        FinallyCooked,
        Ready,
        Served,
    }
}
