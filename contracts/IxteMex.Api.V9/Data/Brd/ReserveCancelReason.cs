namespace IxteMex.Api.Data.Brd
{
    public enum ReserveCancelReason
    {
        ConvertCancelCause,
        Client,
        NotConfirmed,
        Other
    }
}
