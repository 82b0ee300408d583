namespace IxteMex.Api.Data.Brd
{
    public enum DeliveryStatus
    {
        Unmanagable,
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
