namespace IxteMex.Api.Data.Brd
{
    public enum ReserveStatus
    {
        Canceled,
        Cancelled,
        New,
        Processed,
        STARTED,
    }
}
