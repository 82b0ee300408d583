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
        Processing,
        /// <summary>Items can be changed (the edit checks of EditSessionWriter).</summary>
        New,
        /// <summary>A bill was printed; items can still be changed.</summary>
        Bill
    }
}
