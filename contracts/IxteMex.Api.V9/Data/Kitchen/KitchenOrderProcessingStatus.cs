namespace IxteMex.Api.Data.Kitchen
{
    public enum KitchenOrderProcessingStatus
    {
        Ready,
        Invalid,
        Sent,
        Cooking,
        Packed,
        Done
    }
}
