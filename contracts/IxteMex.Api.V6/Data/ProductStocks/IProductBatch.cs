using System;

namespace IxteMex.Api.Data.ProductStocks
{
    /// <summary>
    /// ProductBatch as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IProductBatch
    {
        DateTime CookingTime { get; }
        decimal Amount { get; }
    }
}
