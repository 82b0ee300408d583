namespace IxteMex.Api.V5.Data.Brd
{
    public enum ReserveCancelReason
    {
        DidNotCome,
        NoTable,
        Other
    }
}
