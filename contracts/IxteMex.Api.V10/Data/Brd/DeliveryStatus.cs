namespace IxteMex.Api.Data.Brd
{
    public enum DeliveryStatus
    {
        New,
        Courier,
        COURIER_DELIVERED,
        Delivered,
        Closed,
        Cancelled,
        Cooking,
        Cooked,
        Packed,
    }
}
