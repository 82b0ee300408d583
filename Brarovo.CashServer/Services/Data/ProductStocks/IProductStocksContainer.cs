namespace Brarovo.CashServer.Services.Data.ProductStocks
{
    /// <summary>
    /// Container for the product stocks table for cashier on screen
    /// </summary>
    public interface IProductStocksContainer : IFrontEntity
    {
        /// <summary>
        /// Current products state
        /// </summary>
        ProductStocksMatrix ProductStocks { get; }
    }
}
