namespace IxteMex.Api.V4.Data.Brd
{
    /// <summary>
    /// ReserveStatus: enum of plug-in API V4.
    /// </summary>
    public enum ReserveStatus
    {
        New,
        Created,
        Reserved,
        Coming,
        Active,
        Closed,
        Cancelled
    }
}
