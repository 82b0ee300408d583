namespace IxteMex.Api.Data.Kitchen
{
    public enum KitchenOrderItemProcessingStatus
    {
        New,
        ConfirmedOrInProcess,
        ReadyToCook,
        Cooking,
        CookingCompleted,
        Served,
        Invalid,
        WAITING_COOKING,
        COOKING_STARTED,
        COOKING_COMPLETED,
        PACKAGING,
        PACKAGING_COMPLETED,
        SERVED,
        READY_TO_SERVE
    }
}
