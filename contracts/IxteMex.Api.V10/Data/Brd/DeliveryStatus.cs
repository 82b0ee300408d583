namespace IxteMex.Api.Data.Brd
{
    public enum DeliveryStatus
    {
        CANCEL,
        CLOSED,
        COOKED,
        COOKING,
        COURIER_DELIVERED,
        DELETED,
        DELIVERED,
        NEW,
        New,
        ON_WAY,
        PACKED,
        Unconfirmed,
        VIRTUAL,
        Delivered,
        Closed,
        Cancelled,
        Courier,
        Cooking,
        Cooked,
        Packed,
        Evicted,
        Opened,
    }
}
