using System.Collections.Generic;
using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.ProductStocks
{
    /// <summary>
    /// IProductStocksList of plug-in API V5 (implemented by ProductStocksList).
    /// </summary>
    public interface IProductStocksList : IEntity
    {
        IReadOnlyList<IProductStock> Stocks { get; }
    }
}
