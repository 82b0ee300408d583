namespace IxteMex.Api.Data.Brd
{
    public enum ReserveCancelReason
    {
        DidNotCome,
        NoTable,
        Other
    }
}
