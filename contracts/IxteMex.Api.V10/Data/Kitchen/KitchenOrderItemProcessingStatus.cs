namespace IxteMex.Api.Data.Kitchen
{
    public enum KitchenOrderItemProcessingStatus
    {
        BATCH,
        BATCHED,
        COOKED,
        COOKING,
        FREE,
        PACKED,
        PRINTED,
        Waiting,
        New,
        ForProcessing,
        Packing,
        Packed,
        DeliveryWait,
        Delivered,
    }
}
