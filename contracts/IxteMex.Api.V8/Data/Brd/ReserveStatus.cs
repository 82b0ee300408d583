namespace IxteMex.Api.Data.Brd
{
    public enum ReserveStatus
    {
        Cancelled,
        Closed,
        GuestComing,
        New,
        Started,
    }
}
