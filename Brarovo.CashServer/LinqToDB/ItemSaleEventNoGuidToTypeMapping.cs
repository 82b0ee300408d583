/*
 * Maps each row of the ItemSaleEvents table onto one object for LinqToDB, with one property per
 * column and no logic of its own. Most properties carry two Column attributes. The one without
 * Configuration is the default. The one with Configuration = ProviderName.SQLite is chosen instead
 * when the connection's mapping configuration is SQLite. Through these pairs, Guid columns are
 * uniqueidentifier by default and TEXT on SQLite, and decimal amounts get numeric types for SqlCe
 * and SQLite only.
 */
using System;
using LinqToDB;
using LinqToDB.Mapping;

namespace Brarovo.CashServer.LinqToDB
{
    /// <summary>
    /// The table name is fixed here, so renaming the class does not change the table LinqToDB
    /// queries. No SQLite-specific Table attribute exists, so the same name is used under every
    /// configuration.
    /// </summary>
    [Table(Name = "ItemSaleEvents")]
    internal sealed class ItemSaleEventNoGuidToTypeMapping
    {
        /// <summary>
        /// Both attributes repeat CanBeNull = false and IsPrimaryKey = true because under SQLite
        /// only the SQLite attribute applies, so a flag left off it would be lost there. LinqToDB
        /// uses this key to locate the row for updates and deletes.
        /// </summary>
        [Column(CanBeNull = false, DbType = "uniqueidentifier", IsPrimaryKey = true), Column(CanBeNull = false, Configuration = ProviderName.SQLite, DbType = "TEXT", IsPrimaryKey = true)]
        public Guid Id { get; set; }

        /// <summary>
        /// The default attribute declares no DbType, so the column type follows the Guid property
        /// type. The SQLite attribute stores it as TEXT, as it does for every Guid column in this
        /// class.
        /// </summary>
        [Column, Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid DishOrderEntryId { get; set; }

        /// <summary>
        /// Date has a single attribute with no Configuration, so SQLite and the other providers
        /// share one mapping for it.
        /// </summary>
        [Column]
        public DateTime Date { get; set; }

        [Column, Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid OrderId { get; set; }

        [Column, Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid SessionId { get; set; }

        /// <summary>
        /// Money and rate values keep four decimal places on both providers. numeric(29,4) leaves
        /// 25 digits before the point and numeric(15,4) leaves 11, so 12345678901.2345 fits the
        /// SQLite column while 123456789012.5 does not. There is no attribute without Configuration
        /// on these decimal properties.
        /// </summary>
        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal Nds { get; set; }

        [Column]
        public bool NdsEnabled { get; set; }

        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal NdsSum { get; set; }

        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal NdsSumFiscal { get; set; }
        
        /// <summary>
        /// The default attribute for this Guid? reference declares uniqueidentifier explicitly. A
        /// null property value is written as NULL, and NULL reads back as null.
        /// </summary>
        [Column(DbType = "uniqueidentifier"), Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? Dish { get; set; }

        /// <summary>
        /// Free-text columns are declared nvarchar(4000) with no SQLite attribute, so SQLite
        /// receives the same declared type.
        /// </summary>
        [Column(DbType = "nvarchar(4000)")]
        public string DishCustomName { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string Comment { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string DeletionComment { get; set; }

        [Column(DbType = "uniqueidentifier"), Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? CookingPlace { get; set; }

        [Column]
        public int VersionCompatibility { get; set; }

        [Column(DbType = "uniqueidentifier"), Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? CookingPlaceType { get; set; }

        /// <summary>
        /// Unlike Dish, the default attribute declares no DbType and sets CanBeNull = true
        /// explicitly. The SQLite attribute repeats CanBeNull because it replaces the default one
        /// there.
        /// </summary>
        [Column(CanBeNull = true), Column(Configuration = ProviderName.SQLite, DbType = "TEXT", CanBeNull = true)]
        public Guid? ProductSizeId { get; set; }

        [Column(DbType = "uniqueidentifier"), Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? PaymentSystemAccount { get; set; }

        /// <summary>
        /// PrintTime and DeliverTime are DateTime? with CanBeNull = true and no SQLite override, so
        /// both providers share the same mapping.
        /// </summary>
        [Column(CanBeNull = true)]
        public DateTime? PrintTime { get; set; }

        [Column(CanBeNull = true)]
        public DateTime? DeliverTime { get; set; }

        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal DishPrice { get; set; }

        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal DishAmount { get; set; }

        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal PayableAmount { get; set; }

        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal DishSum { get; set; }

        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal DiscountPercent { get; set; }

        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal DiscountSum { get; set; }

        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal IncreasePercent { get; set; }

        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal IncreaseSum { get; set; }

        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal DishSumAfterDiscount { get; set; }

        [Column(DbType = "uniqueidentifier"), Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? Waiter { get; set; }

        [Column]
        public int PrechequeGuestNum { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string DeletionMethodId { get; set; }

        [Column(DbType = "uniqueidentifier"), Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? RemovalType { get; set; }

        /// <summary>
        /// Nullability here comes from the bool? type alone, since the attribute sets no CanBeNull.
        /// </summary>
        [Column]
        public bool? DeletedWithWriteoff { get; set; }

        /// <summary>
        /// SoldWithItem is a non-nullable Guid like ComboId, ComboProgramId and ComboGroupId. Its
        /// default attribute declares no DbType, and it is TEXT on SQLite.
        /// </summary>
        [Column, Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid SoldWithItem { get; set; }

        [Column(DbType = "uniqueidentifier"), Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? SourceStore { get; set; }

        [Column(DbType = "uniqueidentifier"), Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? DestinationStore { get; set; }

        [Column(DbType = "uniqueidentifier"), Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? TaxCategory { get; set; }

        [Column, Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid ComboId { get; set; }

        [Column(CanBeNull = true), Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? SourceEventId { get; set; }

        [Column, Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid ComboProgramId { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string ComboName { get; set; }

        [Column]
        public int ComboAmount { get; set; }

        /// <summary>
        /// ComboSizeId follows the same pattern as ProductSizeId, with CanBeNull = true set on both
        /// attributes.
        /// </summary>
        [Column(CanBeNull = true), Column(Configuration = ProviderName.SQLite, DbType = "TEXT", CanBeNull = true)]
        public Guid? ComboSizeId { get; set; }

        [Column, Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid ComboGroupId { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string ComboGroupName { get; set; }

        /// <summary>
        /// Like the other bool and int columns in this class, BoughtFromCashdesk has one attribute,
        /// so SQLite uses the default mapping for it.
        /// </summary>
        [Column]
        public bool BoughtFromCashdesk { get; set; }
    }
}
