namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// OrderStatus: enum of plug-in API V4.
    /// </summary>
    public enum OrderStatus
    {
        New,
        Bill,
        Closed,
        Deleted
    }
}
