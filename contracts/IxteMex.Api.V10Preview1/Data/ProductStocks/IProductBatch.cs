using System;

namespace IxteMex.Api.Data.ProductStocks
{
    public interface IProductBatch
    {
        DateTime CookingTime { get; }
        decimal Amount { get; }
    }
}
