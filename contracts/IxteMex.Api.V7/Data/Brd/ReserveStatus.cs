namespace IxteMex.Api.Data.Brd
{
    public enum ReserveStatus
    {
        Cancelled,
        New,
        Processed,
    }
}
