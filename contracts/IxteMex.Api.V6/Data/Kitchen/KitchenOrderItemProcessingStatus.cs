namespace IxteMex.Api.Data.Kitchen
{
    /// <summary>
    /// KitchenOrderItemProcessingStatus as plug-in API V6 names it.
    /// </summary>
    public enum KitchenOrderItemProcessingStatus
    {
        NEW,
        COOKING_STARTED,
        ALREADY_COOKED,
        READY_SERVE,
        PROCESSED_PART,
        PROCESSED_ALL,
        PROCESSED_IN_BUILD
    }
}
