namespace IxteMex.Api.Data.Brd
{
    public enum ReserveStatus
    {
        External,
        Confirmed,
        Cancelled,
    }
}
