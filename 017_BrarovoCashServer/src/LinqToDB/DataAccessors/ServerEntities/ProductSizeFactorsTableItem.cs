/*
 * Maps ProductsSizeFactors rows, each holding an amount and a factor for one product and size
 * pair; no primary key is declared, so a product can carry several rows.
 */
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using System;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities
{
    [Table(Name = "ProductsSizeFactors")]
    [GenerateAdoNetHelpers]
    public sealed class ProductSizeFactorsTableItem
    {
        [Column(CanBeNull = false), IsForeignKey]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ProductId { get; set; }
        [Column(CanBeNull = false)]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid SizeId { get; set; }
        /// <summary>
        /// The decimal type depends on the provider: numeric(29,4) for SqlCe and numeric(15,4) for
        /// SQLite. Both keep only four fractional digits, and SQLite allows at most 11 integer
        /// digits.
        /// </summary>
        [Column(CanBeNull = false, DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(CanBeNull = false, DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal Amount { get; set; }
        [Column(CanBeNull = false, DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(CanBeNull = false, DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal Factor { get; set; }
    }
}
