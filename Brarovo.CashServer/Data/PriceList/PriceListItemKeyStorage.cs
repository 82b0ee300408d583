/*
 * Dictionary key for price list items, made of a product and an optional size. Equality relies on
 * the identity of those two instances, so keys match only when built from the same entity objects.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.PriceList
{
    public sealed class PriceListItemKeyStorage : IEquatable<PriceListItemKeyStorage>
    {
        [DefaultType(typeof(Product))]
        private readonly IProduct product;
        [DefaultType(typeof(ProductSize))]
        private readonly IProductSize productSize;

        public PriceListItemKeyStorage()
        {
        }

        public PriceListItemKeyStorage(IProduct product, IProductSize productSize = null)
        {
            if (product == null)
                throw new ArgumentNullException("product");

            this.product = product;
            this.productSize = productSize;
        }

        public IProduct Product
        {
            get { return product; }
        }

        public IProductSize ProductSize
        {
            get { return productSize; }
        }

        #region Equality members

        /// <summary>
        /// Two keys built from equal but distinct product objects are not equal; two null sizes
        /// count as a match.
        /// </summary>
        public bool Equals(PriceListItemKeyStorage other)
        {
            // Сравниваем связанные данные по ссылкам, ибо это быстрее.
            return ReferenceEquals(other.Product, Product) && ReferenceEquals(other.ProductSize, ProductSize);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            return obj is PriceListItemKeyStorage && Equals((PriceListItemKeyStorage)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying the size hash by 397 before the XOR makes product and size
                // contribute differently to the result; a null size contributes 0.
                return ((ProductSize != null ? ProductSize.GetHashCode() : 0) * 397) ^ Product.GetHashCode();
            }
        }

        #endregion
    }
}
