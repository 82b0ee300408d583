namespace IxteMex.Api.Data.Brd
{
    public enum ReserveCancelReason
    {
        Client,
        NotConfirmed,
        Other
    }
}
