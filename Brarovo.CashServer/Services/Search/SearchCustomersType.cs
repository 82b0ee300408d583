namespace Brarovo.CashServer.Services.Search
{
    /// <summary>
    /// Which people a customer search returns: all, only customers, or only counteragents.
    /// </summary>
    public enum SearchCustomersType
    {
        All,
        Customers,
        Counteragents,
        // Members the V10 plug-in API maps (015 V10); numbered after the existing ones.
        WithoutEvents
    }
}
