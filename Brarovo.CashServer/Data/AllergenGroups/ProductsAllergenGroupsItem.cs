/*
 * Maps one product-to-allergen-group link to a row of ProductsAllergenGroups, with both ids
 * forming the primary key. It also supplies a comparer that treats two links as equal when both
 * ids match.
 */
using System;
using System.Collections.Generic;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;

namespace Brarovo.CashServer.Data.AllergenGroups
{
    [Table("ProductsAllergenGroups")]
    [GenerateAdoNetHelpers]
    public sealed class ProductsAllergenGroupsItem
    {
        /// <summary>
        /// The default mapping stores the id as uniqueidentifier. Under the SQLite configuration it
        /// is TEXT with NOCASE collation, so Guid text that differs only in letter case still
        /// matches the same key.
        /// </summary>
        [Column(CanBeNull = false, IsPrimaryKey = true, DbType = "uniqueidentifier")]
        [Column(CanBeNull = false, IsPrimaryKey = true, DbType = "TEXT",
            CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ProductId { get; set; }
        [Column(CanBeNull = false, IsPrimaryKey = true, DbType = "uniqueidentifier")]
        [Column(CanBeNull = false, IsPrimaryKey = true, DbType = "TEXT",
            CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid AllergenGroupId { get; set; }

        public ProductsAllergenGroupsItem()
        {
        }

        public ProductsAllergenGroupsItem(Guid productId, Guid allergenGroupId)
        {
            this.ProductId = productId;
            this.AllergenGroupId = allergenGroupId;
        }

        /// <summary>
        /// A single shared comparer instance, usable for de-duplicating links in sets or with LINQ
        /// Distinct.
        /// </summary>
        public static IEqualityComparer<ProductsAllergenGroupsItem> ProductIdAllergenGroupIdComparer { get; } =
            new ProductIdAllergenGroupIdEqualityComparer();

        sealed class ProductIdAllergenGroupIdEqualityComparer : IEqualityComparer<ProductsAllergenGroupsItem>
        {
            public bool Equals(ProductsAllergenGroupsItem x, ProductsAllergenGroupsItem y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                if (ReferenceEquals(x, null))
                {
                    return false;
                }

                if (ReferenceEquals(y, null))
                {
                    return false;
                }

                if (x.GetType() != y.GetType())
                {
                    return false;
                }

                return x.ProductId.Equals(y.ProductId) && x.AllergenGroupId.Equals(y.AllergenGroupId);
            }

            public int GetHashCode(ProductsAllergenGroupsItem obj)
            {
                unchecked
                {
                    // The product hash is multiplied by 397 before the XOR, so swapping the two
                    // ids usually changes the hash. Unchecked lets the product wrap on overflow,
                    // and a null item throws.
                    return (obj.ProductId.GetHashCode() * 397) ^ obj.AllergenGroupId.GetHashCode();
                }
            }
        }
    }
}
