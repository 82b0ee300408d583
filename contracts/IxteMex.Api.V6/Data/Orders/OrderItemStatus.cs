namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// OrderItemStatus as plug-in API V6 names it.
    /// </summary>
    public enum OrderItemStatus
    {
        NOT_SENT_TO_COOKING,
        IN_COOKING_QUEUE,
        COOKING,
        WAITING_FOR_DELIVERY,
        DELIVERED
    }
}
