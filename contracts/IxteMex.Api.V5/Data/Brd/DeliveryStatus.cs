namespace IxteMex.Api.V5.Data.Brd
{
    /// <summary>
    /// DeliveryStatus: enum of plug-in API V5.
    /// </summary>
    public enum DeliveryStatus
    {
        Unconfirmed,
        New,
        Waiting,
        OnWay,
        Delivered,
        Closed,
        Cancelled
    }
}
