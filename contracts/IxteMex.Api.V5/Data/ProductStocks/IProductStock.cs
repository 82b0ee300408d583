using System;
using System.Collections.Generic;

namespace IxteMex.Api.V5.Data.ProductStocks
{
    /// <summary>
    /// IProductStock of plug-in API V5 (implemented by ProductStock).
    /// </summary>
    public interface IProductStock
    {
        IxteMex.Api.V5.Data.Assortment.IProduct Product { get; }
        IReadOnlyList<IProductBatch> Batches { get; }
        Decimal CookDebt { get; }
    }
}
