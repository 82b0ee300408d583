namespace IxteMex.Api.V4.Data.Brd
{
    public enum ReserveStatus
    {
        New,
        Created,
        Reserved,
        Coming,
        Active,
        Closed,
        Cancelled
    }
}
