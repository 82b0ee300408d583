namespace IxteMex.Api.Data.Brd
{
    public enum ReserveStatus
    {
        Closed,
        New,
        Started,
    }
}
