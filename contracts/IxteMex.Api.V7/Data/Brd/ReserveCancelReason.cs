namespace IxteMex.Api.Data.Brd
{
    public enum ReserveCancelReason
    {
        CanceledByCms,
        CanceledByGuest,
        Rejected,
    }
}
