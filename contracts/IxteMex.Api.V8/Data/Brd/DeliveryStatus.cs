namespace IxteMex.Api.Data.Brd
{
    public enum DeliveryStatus
    {
        Cancelled,
        CookingCompleted,
        CookingStarted,
        Delivered,
        New,
        OnWay,
        Waiting,
    }
}
