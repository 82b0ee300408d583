namespace IxteMex.Api.Data.Brd
{
    /// <summary>
    /// ReserveStatus as plug-in API V6 names it.
    /// </summary>
    public enum ReserveStatus
    {
        New,
        Confirmed,
        Arrived,
        Billed,
        Cancelled,
        Canceled,
        Deleted
    }
}
