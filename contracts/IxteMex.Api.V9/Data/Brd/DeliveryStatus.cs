namespace IxteMex.Api.Data.Brd
{
    public enum DeliveryStatus
    {
        NotAccepted,
        Cancelled,
        InPickUp,
        InDelivering,
        Delivered,
        NotDelivered,
        InProgress,
        Cooking,
        Cooked,
        Packed
    }
}
