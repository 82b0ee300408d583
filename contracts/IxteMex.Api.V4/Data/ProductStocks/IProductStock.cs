using System.Collections.Generic;
using IxteMex.Api.V4.Data.Assortment;

namespace IxteMex.Api.V4.Data.ProductStocks
{
    /// <summary>
    /// IProductStock of plug-in API V4 (implemented by ProductStock).
    /// </summary>
    public interface IProductStock
    {
        IProduct Product { get; }
        List<IProductBatch> Batches { get; }
        decimal CookDebt { get; }
    }
}
