namespace IxteMex.Api.V4.Data.Brd
{
    /// <summary>
    /// DeliveryStatus: enum of plug-in API V4.
    /// </summary>
    public enum DeliveryStatus
    {
        Unconfirmed,
        New,
        WaitingForCooking,
        ReadyForDelivery,
        OnWay,
        Delivered,
        // The states V4's delivery status converter names (V5's table).
        Waiting,
        Closed,
        Cancelled
    }
}
