using System.Collections.Generic;
using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.ProductStocks
{
    /// <summary>
    /// IProductStocksList of plug-in API V4 (implemented by ProductStocksList).
    /// </summary>
    public interface IProductStocksList : IEntity
    {
        List<IProductStock> Stocks { get; }
    }
}
