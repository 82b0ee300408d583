extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.ProductStocks;
namespace IxteMex.Api.V4.Data.ProductStocks
{
    using System;

    /// <summary>
    ///     Партия приготовленного продукта.
    /// </summary>
    [Serializable]
    internal sealed class ProductBatch : IProductBatch
    {

        public DateTime CookingTime { get; set; }

        public decimal Amount { get; set; }
    }
}
