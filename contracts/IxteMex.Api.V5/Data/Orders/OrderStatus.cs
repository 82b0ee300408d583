namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// OrderStatus: enum of plug-in API V5.
    /// </summary>
    public enum OrderStatus
    {
        Opened,
        Closed,
        WrittenOff,
        Processing
    }
}
