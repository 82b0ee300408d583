/*
 * A value-type key for a price list entry, made of a product, an optional size, a combo group id
 * and an optional combo size id. Both constructors require a product. The short constructor sets
 * ComboGroupId to Guid.Empty and ComboSizeId to null, so its key equals one built by the long
 * constructor with those same values. Equality and the hash code use all four members.
 */
using System;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Localization;
namespace Brarovo.CashServer.Services.Data.PriceList
{
    public struct PriceListItemKey : IEquatable<PriceListItemKey>
    {
        public PriceListItemKey(IProduct product, IProductSize productSize = null)
        {
            if (product == null) throw new ArgumentNullException(nameof(product));

            Product = product;
            ProductSize = productSize;
            ComboGroupId = Guid.Empty;
            ComboSizeId = null;
        }

        public PriceListItemKey(IProduct product, IProductSize productSize, Guid comboGroupId, Guid? comboSizeId)
        {
            if (product == null) throw new ArgumentNullException(nameof(product));

            Product = product;
            ProductSize = productSize;
            ComboGroupId = comboGroupId;
            ComboSizeId = comboSizeId;
        }
        
        public readonly IProduct Product { get; }

        public readonly IProductSize ProductSize { get; }
        
        public readonly Guid ComboGroupId { get; }
        
        public readonly Guid? ComboSizeId { get; }

        /// <summary>
        /// Product is compared with its own Equals. ProductSize is compared with the static
        /// object.Equals, so two null sizes count as equal.
        /// </summary>
        public bool Equals(PriceListItemKey other) => Product.Equals(other.Product) &&
                                                      Equals(ProductSize, other.ProductSize) &&
                                                      other.ComboGroupId == ComboGroupId &&
                                                      other.ComboSizeId == ComboSizeId;

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            return obj is PriceListItemKey key && Equals(key);
        }

        /// <summary>
        /// Combines the four hashes with multiply-by-397 and XOR, using 0 for a null size or a null
        /// combo size. This matches Equals treating those nulls as equal.
        /// </summary>
        public override int GetHashCode() => (((ProductSize != null ? ProductSize.GetHashCode() : 0) * 397 ^ Product.GetHashCode()) * 397 ^ ComboGroupId.GetHashCode()) * 397 ^
                                             (ComboSizeId?.GetHashCode() ?? 0);
    }
}
