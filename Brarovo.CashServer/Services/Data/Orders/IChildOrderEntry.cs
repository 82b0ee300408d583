namespace Brarovo.CashServer.Services.Data.Orders
{
    /// <summary>
    /// An entry that hangs under an order item (a modifier or a rate schedule entry).
    /// </summary>
    public interface IChildOrderEntry : IDishOrderEntry
    {
    }
}
