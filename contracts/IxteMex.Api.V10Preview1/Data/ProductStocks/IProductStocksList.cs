using System.Collections.Generic;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.ProductStocks
{
    public interface IProductStocksList : IEntity
    {
        IReadOnlyList<IProductStock> Stocks { get; }
    }
}
