using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// Result of CheckProductsSellingRestrictions: whether the products may be sold and, per product,
    /// the amount over what the stop list holds.
    /// </summary>
    [Serializable]
    public sealed class ProductsSellingRestrictions
    {
        public ProductsSellingRestrictions(ProductsSellingPossibility productsSellingPossibility, Dictionary<IProduct, decimal> outOfStock)
        {
            ProductsSellingPossibility = productsSellingPossibility;
            OutOfStock = outOfStock;
        }

        public ProductsSellingPossibility ProductsSellingPossibility { get; private set; }

        public Dictionary<IProduct, decimal> OutOfStock { get; private set; }
    }
}
