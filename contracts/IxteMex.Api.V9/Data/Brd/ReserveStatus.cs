namespace IxteMex.Api.Data.Brd
{
    public enum ReserveStatus
    {
        Deleted,
        Cancelled,
        Reserved,
        Seated
    }
}
