namespace IxteMex.Api.Data.Brd
{
    public enum ReserveStatus
    {
        Reserved,
        Seated,
        Cancelled
    }
}
