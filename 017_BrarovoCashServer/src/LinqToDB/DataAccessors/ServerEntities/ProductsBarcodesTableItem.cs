/*
 * Maps ProductsBarcodes rows, each tying a barcode string and an integer kind to one product and
 * container number; no primary key is declared.
 */
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using System;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities
{
    [Table(Name = "ProductsBarcodes")]
    [GenerateAdoNetHelpers]
    public sealed class ProductsBarcodesTableItem
    {
        [Column(CanBeNull = false), IsForeignKey]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ProductId { get; set; }
        [Column(CanBeNull = false)]
        public int ContainerNumber { get; set; }
        /// <summary>
        /// nvarchar(4000) has no Configuration, so it applies to every provider and caps the
        /// barcode at 4000 characters.
        /// </summary>
        [Column(CanBeNull = false, DbType = "nvarchar(4000)")]
        public string Barcode { get; set; }
        [Column(CanBeNull = false)]
        public int Kind { get; set; }
    }
}
