using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    public class ProductsSellingRestrictions
    {
        public ProductsSellingRestrictions(ProductsSellingPossibility sellingPossibility, Dictionary<ProductAndSize, decimal> overdrafts)
        {
            SellingPossibility = sellingPossibility;
            Overdrafts = overdrafts;
        }

        public ProductsSellingPossibility SellingPossibility { get; }

        /// <summary>The amounts by which each product and size would overdraw its stock.</summary>
        public Dictionary<ProductAndSize, decimal> Overdrafts { get; }
    }
}
