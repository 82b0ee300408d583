namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// OrderStatus as plug-in API V6 names it.
    /// </summary>
    public enum OrderStatus
    {
        New,
        Bill,
        BillPrinted,
        Paying,
        Closed,
        Cooked,
        Deleted
    }
}
