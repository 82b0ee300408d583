namespace IxteMex.Api.V5.Data.Brd
{
    /// <summary>
    /// ReserveCancelReason: enum of plug-in API V5.
    /// </summary>
    public enum ReserveCancelReason
    {
        MissingCustomer,
        NotSeated,
        ServerError
    }
}
