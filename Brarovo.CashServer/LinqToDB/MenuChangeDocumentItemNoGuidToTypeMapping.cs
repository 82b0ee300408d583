/*
 * Maps rows of the MenuChangeDocumentItems table to LinqToDB objects, with one property per column
 * and no behaviour. Guid columns are uniqueidentifier by default and TEXT under the SQLite
 * configuration. Price gets numeric types for SqlCe and SQLite, and two long text fields use
 * ntext.
 */
using System;
using LinqToDB;
using LinqToDB.Mapping;

namespace Brarovo.CashServer.LinqToDB
{
    [Table(Name = "MenuChangeDocumentItems")]
    internal sealed class MenuChangeDocumentItemNoGuidToTypeMapping
    {
        /// <summary>
        /// The key flags are repeated on the SQLite attribute because that attribute replaces the
        /// default one under SQLite.
        /// </summary>
        [Column(CanBeNull = false, DbType = "uniqueidentifier", IsPrimaryKey = true), Column(CanBeNull = false, Configuration = ProviderName.SQLite, DbType = "TEXT", IsPrimaryKey = true)]
        public Guid Id { get; set; }

        [Column(CanBeNull = true, DbType = "uniqueidentifier"), Column(CanBeNull = true, Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid DocumentId { get; set; }

        [Column(CanBeNull = true, DbType = "uniqueidentifier"), Column(CanBeNull = true, Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? Product { get; set; }

        [Column(CanBeNull = true, DbType = "uniqueidentifier"), Column(CanBeNull = true, Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? ProductSize { get; set; }

        [Column]
        public bool IsIncludedInMenu { get; set; }

        /// <summary>
        /// Price is nullable and is declared only for SqlCe and SQLite. On SQLite, numeric(15,4)
        /// allows at most 11 digits before the point, for example 99999999999.9999.
        /// </summary>
        [Column(CanBeNull = true, Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(CanBeNull = true, Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal? Price { get; set; }

        [Column]
        public bool IsTaxCategoryOverridden { get; set; }

        [Column(CanBeNull = true, DbType = "uniqueidentifier"), Column(CanBeNull = true, Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? TaxCategory { get; set; }

        /// <summary>
        /// These text fields have no SQLite attribute, so SQLite uses the default ntext
        /// declaration. The SqlCe attribute additionally sets DataType.NText, so LinqToDB types the
        /// value as NText there, not only the column.
        /// </summary>
        [Column(CanBeNull = true, DbType = "ntext"), Column(CanBeNull = true, Configuration = ProviderName.SqlCe, DataType = DataType.NText, DbType = "ntext")]
        public string CategoriesWithNonBaseMenuInclusionString { get; set; }

        [Column(CanBeNull = true, DbType = "ntext"), Column(CanBeNull = true, Configuration = ProviderName.SqlCe, DataType = DataType.NText, DbType = "ntext")]
        public string PricesByCategoriesString { get; set; }

        /// <summary>
        /// IsFlyerProgram has a single default attribute, shared by every configuration.
        /// </summary>
        [Column]
        public bool IsFlyerProgram { get; set; }
    }
}
