namespace IxteMex.Api.Data.Brd
{
    public enum ReserveStatus
    {
        ARRIVED,
        Active,
        CONFIRMED,
        Canceled,
        Cancelled,
        Confirmed,
        New,
        OPENED,
        PAID,
        Pay,
        STARTED,
        External,
    }
}
