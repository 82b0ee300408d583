using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Assortment
{
    [Serializable]
    public class ProductsSellingRestrictions
    {
        public ProductsSellingRestrictions(ProductsSellingPossibility sellingPossibility, Dictionary<ProductAndSize, decimal> overdrafts)
        {
            SellingPossibility = sellingPossibility;
            Overdrafts = overdrafts;
        }

        public ProductsSellingPossibility SellingPossibility { get; }
        public Dictionary<ProductAndSize, decimal> Overdrafts { get; }
    }
}
