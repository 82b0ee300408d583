namespace IxteMex.Api.V5.Data.Brd
{
    /// <summary>
    /// ReserveStatus: enum of plug-in API V5.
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
