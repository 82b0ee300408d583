/*
 * A product offered for free, with the sizes it may be given in.
 */
using System.Collections.Generic;
using System;

namespace Brarovo.CashServer.Services.Data.BraratroCard51.Contracts
{
    public sealed class FreeProduct
    {
        public FreeProduct(IProduct product, IReadOnlyCollection<IProductSize> productSizes)
        {
            // Product is required; productSizes may be null and is stored as given.
            if (product == null)
                throw new ArgumentNullException("product");

            Product = product;
            ProductSizes = productSizes;
        }

        public IProduct Product {get;}
        public IReadOnlyCollection<IProductSize> ProductSizes { get; }
    }
}
