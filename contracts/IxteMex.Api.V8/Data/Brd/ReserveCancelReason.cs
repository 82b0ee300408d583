namespace IxteMex.Api.Data.Brd
{
    public enum ReserveCancelReason
    {
        CAPACITY_EXCEEDED,
        NOT_APPROVED,
        OTHER,
    }
}
