namespace IxteMex.Api.Data.Brd
{
    public enum ReserveStatus
    {
        Canceled,
        STARTED,
        Confirmed,
        Cancelled,
        External,
    }
}
