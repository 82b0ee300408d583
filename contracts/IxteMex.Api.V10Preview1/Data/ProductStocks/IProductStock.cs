using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.ProductStocks
{
    public interface IProductStock
    {
        IProduct Product { get; }
        IReadOnlyList<IProductBatch> Batches { get; }
        decimal CookDebt { get; }
    }
}
