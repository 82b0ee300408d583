using System;

namespace IxteMex.Api.Data.Assortment
{
    [Serializable]
    public class ProductAndSize
    {
        public ProductAndSize(IProduct product, IProductSize productSize)
        {
            Product = product;
            ProductSize = productSize;
        }

        public IProduct Product { get; set; }
        public IProductSize ProductSize { get; set; }
    }
}
