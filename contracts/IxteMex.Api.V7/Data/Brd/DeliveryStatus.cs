namespace IxteMex.Api.Data.Brd
{
    public enum DeliveryStatus
    {
        CANCELLED,
        CLOSED,
        COOKING,
        DELIVERED,
        NEW,
        New,
        ON_WAY,
        Unconfirmed,
        WAITING,
    }
}
