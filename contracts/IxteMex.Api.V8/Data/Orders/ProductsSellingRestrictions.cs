using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// Whether products can be sold, and by how much each one goes over the stop list.
    /// </summary>
    [Serializable]
    public sealed class ProductsSellingRestrictions
    {
        public ProductsSellingRestrictions(ProductsSellingPossibility possibility, Dictionary<ProductAndSize, decimal> overdrafted)
        {
            Possibility = possibility;
            Overdrafted = overdrafted;
        }

        public ProductsSellingPossibility Possibility { get; }

        public Dictionary<ProductAndSize, decimal> Overdrafted { get; }
    }
}
