using System;

namespace IxteMex.Api.Data.ProductStocks
{
    public interface IProductBatch
    {
        decimal Amount { get; }
        DateTime CookingTime { get; }
    }
}
