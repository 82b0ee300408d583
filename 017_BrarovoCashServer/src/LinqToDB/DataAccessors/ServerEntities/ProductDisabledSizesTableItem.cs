/*
 * Maps rows of the ProductsDisabledSizes table, each pairing a product GUID with a size GUID; no
 * primary key is declared, so one product may have many size rows.
 */
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using System;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities
{
    [Table(Name = "ProductsDisabledSizes")]
    [GenerateAdoNetHelpers]
    public sealed class ProductDisabledSizesTableItem
    {
        /// <summary>
        /// Under SQLite the GUID is stored as TEXT with COLLATE NOCASE, so matches ignore letter
        /// case.
        /// </summary>
        [Column(CanBeNull = false), IsForeignKey]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ProductId { get; set; }
        [Column(CanBeNull = false)]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid SizeId { get; set; }
    }
}
