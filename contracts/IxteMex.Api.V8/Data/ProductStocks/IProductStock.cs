using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.ProductStocks
{
    public interface IProductStock
    {
        IReadOnlyList<IProductBatch> Batches { get; }
        decimal CookDebt { get; }
        IProduct Product { get; }
    }
}
