/*
 * Maps ProductsExcludedSections rows that pair a product with a restaurant section GUID; no
 * primary key is declared, so one product may be listed against several sections.
 */
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using System;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities
{
    [Table(Name = "ProductsExcludedSections")]
    [GenerateAdoNetHelpers]
    public sealed class ProductsExcludedSectionsTableItem
    {
        [Column(CanBeNull = false), IsForeignKey]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ProductId { get; set; }
        /// <summary>
        /// Under SQLite this GUID column is TEXT, and COLLATE NOCASE is appended when the table is
        /// created.
        /// </summary>
        [Column(CanBeNull = false)]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid RestaurantSectionId { get; set; }
    }
}
