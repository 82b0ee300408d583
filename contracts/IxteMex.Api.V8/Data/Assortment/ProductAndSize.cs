using System;

namespace IxteMex.Api.Data.Assortment
{
    /// <summary>
    /// A product with one of its sizes (or none); two are equal when product and size are the
    /// same, so it can key a stop list.
    /// </summary>
    [Serializable]
    public sealed class ProductAndSize : IEquatable<ProductAndSize>
    {
        public ProductAndSize(IProduct product, IProductSize productSize)
        {
            Product = product ?? throw new ArgumentNullException(nameof(product));
            ProductSize = productSize;
        }

        public IProduct Product { get; }

        public IProductSize ProductSize { get; }

        public bool Equals(ProductAndSize other)
        {
            return other != null && Product.Id == other.Product.Id && ProductSize?.Id == other.ProductSize?.Id;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ProductAndSize);
        }

        public override int GetHashCode()
        {
            return Product.Id.GetHashCode() * 397 ^ (ProductSize?.Id.GetHashCode() ?? 0);
        }
    }
}
