using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    public class ProductsSellingRestrictions
    {
        public ProductsSellingRestrictions(ProductsSellingPossibility user, Dictionary<ProductAndSize, decimal> overdrafts)
        {
            User = user;
            Overdrafts = overdrafts;
        }

        public ProductsSellingPossibility User { get; set; }

        public Dictionary<ProductAndSize, decimal> Overdrafts { get; set; }
    }
}
