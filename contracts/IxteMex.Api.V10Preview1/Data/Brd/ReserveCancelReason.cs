namespace IxteMex.Api.Data.Brd
{
    public enum ReserveCancelReason
    {
        CANCELED,
        NO_SHOW,
        OTHER,
    }
}
