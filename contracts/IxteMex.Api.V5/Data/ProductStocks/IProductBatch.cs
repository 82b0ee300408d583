using System;

namespace IxteMex.Api.V5.Data.ProductStocks
{
    /// <summary>
    /// IProductBatch of plug-in API V5 (implemented by ProductBatch).
    /// </summary>
    public interface IProductBatch
    {
        DateTime CookingTime { get; }
        Decimal Amount { get; }
    }
}
