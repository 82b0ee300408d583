namespace IxteMex.Api.V4.Data.Brd
{
    /// <summary>
    /// ReserveCancelReason: enum of plug-in API V4.
    /// </summary>
    public enum ReserveCancelReason
    {
        DidNotCome,
        NoTable,
        Other
    }
}
