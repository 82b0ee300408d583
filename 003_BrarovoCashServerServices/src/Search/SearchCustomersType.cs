namespace Brarovo.CashServer.Services.Search
{
    /// <summary>
    /// Which people a customer search returns: all, only customers, or only counteragents.
    /// </summary>
    public enum SearchCustomersType
    {
        All,
        Customers,
        Counteragents
    }
}
