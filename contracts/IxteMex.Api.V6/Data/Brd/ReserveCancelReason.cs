namespace IxteMex.Api.Data.Brd
{
    /// <summary>
    /// ReserveCancelReason: enum of plug-in API V6.
    /// </summary>
    public enum ReserveCancelReason
    {
        DidNotCome,
        NoTable,
        Other
    }
}
