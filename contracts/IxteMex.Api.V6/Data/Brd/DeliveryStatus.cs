namespace IxteMex.Api.Data.Brd
{
    /// <summary>
    /// DeliveryStatus as plug-in API V6 names it.
    /// </summary>
    public enum DeliveryStatus
    {
        NEW,
        WAITING,
        ON_WAY,
        DELIVERED,
        CANCELLED,
        CLOSED,
        UNCONFIRMED
    }
}
