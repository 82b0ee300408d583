/*
 * Maps rows of the OrderPaymentEvents table to LinqToDB objects, with one property per column and
 * no logic of its own. A Column attribute with Configuration = ProviderName.SQLite replaces the
 * default one under SQLite, where Guid columns become TEXT. Decimal sums are declared
 * numeric(29,4) on SqlCe and numeric(15,4) on SQLite. Several properties named with String or Data
 * hold long text in ntext columns. The class only carries that text and does not parse it.
 */
using System;
using LinqToDB;
using LinqToDB.Mapping;

namespace Brarovo.CashServer.LinqToDB
{
    [Table(Name = "OrderPaymentEvents")]
    internal sealed class OrderPaymentEventNoGuidToTypeMapping
    {
        /// <summary>
        /// CanBeNull = false and IsPrimaryKey = true appear on both attributes because only the
        /// SQLite one applies under SQLite. Dropping them there would leave the table without a
        /// mapped key in that configuration.
        /// </summary>
        [Column(CanBeNull = false, DbType = "uniqueidentifier", IsPrimaryKey = true), Column(CanBeNull = false, Configuration = ProviderName.SQLite, DbType = "TEXT", IsPrimaryKey = true)]
        public Guid Id { get; set; }

        [Column]
        public DateTime Date { get; set; }

        /// <summary>
        /// The property is named AuthString, but Name = "Auth" binds it to the Auth column, so
        /// queries filtering on AuthString emit SQL against Auth. With no SQLite attribute, the
        /// same column name and nvarchar(4000) type hold there too.
        /// </summary>
        [Column(CanBeNull = true, DbType = "nvarchar(4000)", Name = "Auth")]
        public string AuthString { get; set; }

        [Column, Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid OrderId { get; set; }

        [Column(DbType = "uniqueidentifier"), Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? Waiter { get; set; }

        [Column]
        public int OrderNum { get; set; }

        /// <summary>
        /// TableNum is mapped as nvarchar(4000) text, not as a number like OrderNum.
        /// </summary>
        [Column(DbType = "nvarchar(4000)")]
        public string TableNum { get; set; }

        [Column(DbType = "uniqueidentifier"), Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? RestaurantSection { get; set; }

        /// <summary>
        /// Sums keep four decimal places. numeric(29,4) on SqlCe allows 25 integer digits and
        /// numeric(15,4) on SQLite allows 11. For example, 1234.56789 is stored at four decimal
        /// places as 1234.5679, depending on how the provider rounds.
        /// </summary>
        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal OrderSum { get; set; }

        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal ReceiptsSum { get; set; }

        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal OrderSumAfterDiscount { get; set; }

        [Column]
        public bool IsBanquet { get; set; }

        [Column]
        public DateTime OpenTime { get; set; }

        /// <summary>
        /// CloseTime and PrechequeTime are nullable only through their DateTime? type, while
        /// OpenTime is a required DateTime.
        /// </summary>
        [Column]
        public DateTime? CloseTime { get; set; }

        [Column]
        public DateTime? PrechequeTime { get; set; }

        [Column]
        public int NumGuests { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string ProblemOpName { get; set; }

        [Column]
        public bool Storned { get; set; }

        [Column, Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid SessionId { get; set; }

        [Column]
        public int SessionNum { get; set; }

        [Column(DbType = "uniqueidentifier"), Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? Cashier { get; set; }

        [Column(DbType = "uniqueidentifier"), Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? CashRegister { get; set; }

        /// <summary>
        /// The default attribute declares ntext, and the SqlCe attribute also sets DataType.NText
        /// so values are sent as NText there. SQLite has no attribute of its own for this column
        /// and uses the default.
        /// </summary>
        [Column(CanBeNull = true, DbType = "ntext"), Column(CanBeNull = true, Configuration = ProviderName.SqlCe, DataType = DataType.NText, DbType = "ntext")]
        public string FiscalChequeNumbersString { get; set; }

        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal SumCash { get; set; }

        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal SumCard { get; set; }

        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal DiscountPercent { get; set; }

        /// <summary>
        /// DiscountString and CustomerIdsString use the same ntext pattern. Any structure inside
        /// the text is left to the code that reads these objects.
        /// </summary>
        [Column(CanBeNull = true, DbType = "ntext"), Column(CanBeNull = true, Configuration = ProviderName.SqlCe, DataType = DataType.NText, DbType = "ntext")]
        public string DiscountString { get; set; }

        [Column(CanBeNull = true, DbType = "ntext"), Column(CanBeNull = true, Configuration = ProviderName.SqlCe, DataType = DataType.NText, DbType = "ntext")]
        public string CustomerIdsString { get; set; }

        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal SumPlanned { get; set; }

        [Column]
        public bool Unmodifiable { get; set; }

        [Column(DbType = "uniqueidentifier"), Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? DocumentPaymentType { get; set; }

        /// <summary>
        /// SumCredit, SumPrepay and ChangeSum share the per-provider decimal declarations of the
        /// other sums.
        /// </summary>
        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal SumCredit { get; set; }

        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal SumPrepay { get; set; }

        [Column(Configuration = ProviderName.SqlCe, DbType = "numeric(29,4)"), Column(Configuration = ProviderName.SQLite, DbType = "numeric(15,4)")]
        public decimal ChangeSum { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string WriteoffReason { get; set; }

        [Column(DbType = "uniqueidentifier"), Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? WriteoffUser { get; set; }

        [Column(DbType = "uniqueidentifier"), Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? Counteragent { get; set; }

        [Column]
        public int WriteoffRatio { get; set; }

        [Column(DbType = "uniqueidentifier"), Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? WriteoffStore { get; set; }

        [Column]
        public int VersionCompatibility { get; set; }

        [Column]
        public bool IsDelivery { get; set; }

        [Column]
        public int Divisions { get; set; }

        [Column(CanBeNull = true, DbType = "ntext"), Column(CanBeNull = true, Configuration = ProviderName.SqlCe, DataType = DataType.NText, DbType = "ntext")]
        public string GroupOrderInfoString { get; set; }

        [Column(CanBeNull = true, DbType = "ntext"), Column(CanBeNull = true, Configuration = ProviderName.SqlCe, DataType = DataType.NText, DbType = "ntext")]
        public string SourceOrderInfoString { get; set; }

        /// <summary>
        /// VatInvoiceId's default attribute declares no DbType, so its column type follows Guid?.
        /// This differs from references such as Waiter, which declare uniqueidentifier explicitly.
        /// </summary>
        [Column, Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? VatInvoiceId { get; set; }

        [Column(CanBeNull = true, DbType = "ntext"), Column(CanBeNull = true, Configuration = ProviderName.SqlCe, DataType = DataType.NText, DbType = "ntext")]
        public string PriceCategoryData { get; set; }

        /// <summary>
        /// OrderTypeId sets CanBeNull = true on both attributes, so it stays nullable when the
        /// SQLite attribute replaces the default.
        /// </summary>
        [Column(CanBeNull = true), Column(Configuration = ProviderName.SQLite, DbType = "TEXT", CanBeNull = true)]
        public Guid? OrderTypeId { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string OriginName { get; set; }

        /// <summary>
        /// IsDeleted is an ordinary column. Nothing in this mapping filters deleted rows, so
        /// queries that should skip them must test it themselves.
        /// </summary>
        [Column]
        public bool IsDeleted { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string Comment { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string ExternalNumber { get; set; }

        [Column(DbType = "uniqueidentifier"), Column(Configuration = ProviderName.SQLite, DbType = "TEXT")]
        public Guid? WaiterTeam { get; set; }

        /// <summary>
        /// CouponData and PublicDataString close the class with the same ntext pattern. They have
        /// no SQLite attribute, so SQLite uses the default ntext declaration.
        /// </summary>
        [Column(CanBeNull = true, DbType = "ntext"), Column(CanBeNull = true, Configuration = ProviderName.SqlCe, DataType = DataType.NText, DbType = "ntext")]
        public string CouponData { get; set; }

        [Column(CanBeNull = true, DbType = "ntext"), Column(CanBeNull = true, Configuration = ProviderName.SqlCe, DataType = DataType.NText, DbType = "ntext")]
        public string PublicDataString { get; set; }
    }
}
