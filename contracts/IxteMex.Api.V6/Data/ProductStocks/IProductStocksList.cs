using System.Collections.Generic;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.ProductStocks
{
    /// <summary>
    /// ProductStocksList as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IProductStocksList : IEntity
    {
        IReadOnlyList<IProductStock> Stocks { get; }
    }
}
