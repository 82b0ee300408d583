namespace Brarovo.CashServer.Services.EventsJournal
{
    /// <summary>
    /// Journal group of the product stock events (a cooked product's amount edited, ...).
    /// </summary>
    public interface IProductStocksGroup : ICommonGroup
    {
    }
}
