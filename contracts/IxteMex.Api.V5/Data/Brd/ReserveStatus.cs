namespace IxteMex.Api.V5.Data.Brd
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
