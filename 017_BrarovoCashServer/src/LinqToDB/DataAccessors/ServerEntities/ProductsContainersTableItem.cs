/*
 * Maps ProductsContainers rows, each identified by a product GUID and an integer container number
 * and carrying a name, three decimal quantities and a default flag; no primary key is declared.
 */
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using System;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities
{
    [Table(Name = "ProductsContainers")]
    [GenerateAdoNetHelpers]
    public sealed class ProductsContainersTableItem
    {
        [Column(CanBeNull = false), IsForeignKey]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ProductId { get; set; }
        /// <summary>
        /// ProductsBarcodes rows carry the same ProductId and ContainerNumber pair of columns.
        /// </summary>
        [Column(CanBeNull = false)]
        public int ContainerNumber { get; set; }
        [Column(CanBeNull = false, DbType = "nvarchar(4000)")]
        public string Name { get; set; }
        /// <summary>
        /// Weight, Amount and Gross share one decimal mapping per provider: numeric(29,4) for SqlCe
        /// and numeric(15,4) for SQLite. Under SQLite, 15 total digits minus 4 fractional leaves 11
        /// integer digits, so 99999999999.9999 is the largest value.
        /// </summary>
        [Column(CanBeNull = false, DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(CanBeNull = false, DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal Weight { get; set; }
        [Column(CanBeNull = false, DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(CanBeNull = false, DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal Amount { get; set; }
        [Column(CanBeNull = false, DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(CanBeNull = false, DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal Gross { get; set; }
        [Column(CanBeNull = false)]
        public bool IsDefault { get; set; }
    }
}
