using System;

namespace IxteMex.Api.V4.Data.ProductStocks
{
    /// <summary>
    /// ProductBatch as plug-in API V4 shows it.
    /// </summary>
    public interface IProductBatch
    {
        DateTime CookingTime { get; }
        decimal Amount { get; }
    }
}
