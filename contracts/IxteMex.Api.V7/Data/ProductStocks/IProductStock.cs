using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.ProductStocks
{
    public interface IProductStock
    {
        System.Collections.Generic.IReadOnlyList<IProductBatch> Batches { get; }
        decimal CookDebt { get; }
        IProduct Product { get; }
    }
}
