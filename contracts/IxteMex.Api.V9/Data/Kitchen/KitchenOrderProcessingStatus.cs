namespace IxteMex.Api.Data.Kitchen
{
    public enum KitchenOrderProcessingStatus
    {
        Ready,
        ToApi,
        Invalid,
        Sent,
        Cooking,
        Packed,
        Done
    }
}
