namespace IxteMex.Api.V4.Data.Brd
{
    public enum DeliveryStatus
    {
        Unconfirmed,
        New,
        WaitingForCooking,
        ReadyForDelivery,
        OnWay,
        Delivered
    }
}
