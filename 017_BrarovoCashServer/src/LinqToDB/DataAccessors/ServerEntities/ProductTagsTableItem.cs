/*
 * Maps ProductsTags rows that link a product to a tag by two GUIDs; with no declared primary key,
 * a product may hold any number of tag rows.
 */
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using System;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities
{
    [Table(Name = "ProductsTags")]
    [GenerateAdoNetHelpers]
    public sealed class ProductTagsTableItem
    {
        [Column(CanBeNull = false), IsForeignKey]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ProductId { get; set; }
        /// <summary>
        /// Under SQLite this is stored as case-insensitive TEXT.
        /// </summary>
        [Column(CanBeNull = false)]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ProductTagId { get; set; }
    }
}
