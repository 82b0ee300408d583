/*
 * Hashable key for balance lookups that names a product, optionally narrowed to one size. Two keys
 * are equal when their products are equal and their sizes are equal or both null.
 */
using System;
using System.Diagnostics;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Ключ остатка по товару
    /// </summary>
    [DebuggerDisplay("{Product}, {ProductSize}")]
    public class FrontBalancesKey : IEquatable<FrontBalancesKey>
    {
        /// <summary>
        /// Выбранный товар
        /// </summary>
        public IProduct Product { get; }

        /// <summary>
        /// Выбранный размер товара
        /// </summary>
        public IProductSize ProductSize { get; }

        /// <summary>
        /// Product is required. Omitting productSize makes a key for the whole product, which never
        /// equals a key for the same product with a size.
        /// </summary>
        public FrontBalancesKey(IProduct product, IProductSize productSize = null)
        {
            this.Product = product ?? throw new ArgumentNullException(nameof(product));
            this.ProductSize = productSize;
        }

        public bool Equals(FrontBalancesKey other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return Product.Equals(other.Product) && object.Equals(ProductSize, other.ProductSize);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The runtime types must match exactly, so an instance of a derived class never equals
            // a plain key.
            return obj.GetType() == GetType() && Equals((FrontBalancesKey)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (Product.GetHashCode() * 397) ^ (ProductSize != null ? ProductSize.GetHashCode() : 0);
            }
        }
    }
}
