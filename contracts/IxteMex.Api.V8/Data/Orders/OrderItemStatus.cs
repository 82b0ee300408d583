namespace IxteMex.Api.Data.Orders
{
    public enum OrderItemStatus
    {
        Added,
        COOKED,
        Cooking,
        NEW,
        None,
        NotPrinted,
        Notified,
        ReadyButNotPacked,
        ReadyButNotPrinted,
        SENT_TO_COOK,
        SERVED,
        TO_COOK,
        WAITING,
    }
}
