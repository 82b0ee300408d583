namespace IxteMex.Api.Data.Brd
{
    public enum DeliveryStatus
    {
        CANCELLED,
        CLOSED,
        COOKING,
        DELIVERED,
        NEW,
        ON_WAY,
        WAITING,
    }
}
