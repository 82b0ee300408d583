using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.ProductStocks
{
    public interface IProductStocksList : IEntity
    {
    }
}
