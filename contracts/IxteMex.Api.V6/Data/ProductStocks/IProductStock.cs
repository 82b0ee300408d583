using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.ProductStocks
{
    /// <summary>
    /// ProductStock as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IProductStock
    {
        IProduct Product { get; }
        IReadOnlyList<IProductBatch> Batches { get; }
        decimal CookDebt { get; }
    }
}
