namespace IxteMex.Api.Data.Kitchen
{
    public enum KitchenOrderItemProcessingStatus
    {
        CANCELLED,
        COOKING_COMPLETED,
        COOKING_IN_PROGRESS,
        COOKING_NOT_STARTED,
        NEW,
        PASSED,
        PAUSED,
        PRODUCT_SERVED,
        READY,
        SERVED,
        STARTED,
        UNCONFIRMED,
        UNKNOWN,
        WAITING,
    }
}
