using System;

namespace IxteMex.Api.Data.ProductStocks
{
    public interface IProductStocksList
    {
        Guid Id { get; }
    }
}
