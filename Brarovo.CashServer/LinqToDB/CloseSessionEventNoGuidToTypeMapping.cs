/*
 * Maps rows of the CloseSessionEvents table for LINQ to DB, holding the totals recorded for one
 * cash register session. Where a property carries several Column attributes, LINQ to DB picks one
 * by mapping configuration. Under SQLite, Guid columns are stored as TEXT and money columns as
 * numeric(15,4), while the SqlCe configuration uses numeric(29,4). Both keep four decimal places.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using LinqToDB.Mapping;

namespace Brarovo.CashServer.LinqToDB
{
    [Table(Name = "CloseSessionEvents")]
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    internal sealed class CloseSessionEventNoGuidToTypeMapping
    {
        /// <summary>
        /// Both attributes name the column id and mark it as a non-null primary key; only the
        /// storage type differs between configurations.
        /// </summary>
        [Column(Name = "id", IsPrimaryKey = true, CanBeNull = false, DbType = "uniqueidentifier"), Column(Name = "id", IsPrimaryKey = true, CanBeNull = false, DbType = "TEXT", Configuration = "SQLite")]
        public Guid Id { get; set; }

        [Column]
        public DateTime Date { get; set; }

        /// <summary>
        /// This is a nullable Guid, so a session event can be stored with no user.
        /// </summary>
        [Column(CanBeNull = true, DbType = "uniqueidentifier"), Column(CanBeNull = true, DbType = "TEXT", Configuration = "SQLite")]
        public Guid? User { get; set; }

        /// <summary>
        /// This is a required session identifier. Only the SQLite attribute sets a storage type;
        /// other configurations leave the type to the default mapping.
        /// </summary>
        [Column(CanBeNull = false), Column(CanBeNull = false, DbType = "TEXT", Configuration = "SQLite")]
        public Guid SessionId { get; set; }

        [Column]
        public int SessionNumber { get; set; }

        /// <summary>
        /// Unlike SessionNumber, this is nullable, so a session without a fiscal number still maps.
        /// </summary>
        [Column]
        public int? FiscalNumber { get; set; }

        [Column]
        public int CashRegNumber { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string CashRegSerial { get; set; }

        [Column]
        public DateTime OpenDate { get; set; }

        /// <summary>
        /// CloseDate may be null, while OpenDate may not.
        /// </summary>
        [Column(CanBeNull = true)]
        public DateTime? CloseDate { get; set; }

        /// <summary>
        /// Manager and ResponsibleUser set no CanBeNull, so their nullability comes from the Guid?
        /// type.
        /// </summary>
        [Column(DbType = "uniqueidentifier"), Column(DbType = "TEXT", Configuration = "SQLite")]
        public Guid? Manager { get; set; }

        [Column(DbType = "uniqueidentifier"), Column(DbType = "TEXT", Configuration = "SQLite")]
        public Guid? ResponsibleUser { get; set; }

        /// <summary>
        /// For example, 12345.6789 fits both precisions. numeric(15,4) leaves at most 11 digits
        /// before the point, though, so under SQLite values of 100000000000 or more do not fit,
        /// while numeric(29,4) allows 25.
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe"), Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal SessionStartCash { get; set; }

        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe"), Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal PayOrders { get; set; }

        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe"), Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal SumWriteoffOrders { get; set; }

        /// <summary>
        /// Сумма за наличный расчет за смену
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe"), Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal SalesCash { get; set; }

        /// <summary>
        /// Сумма за взаиморасчеты за смену
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe"), Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal SalesCredit { get; set; }

        /// <summary>
        /// Сумма за банковскую карту за смену
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe"), Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal SalesCard { get; set; }

        /// <summary>
        /// Сумма внесений за смену
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe"), Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal PayIn { get; set; }

        /// <summary>
        /// Сумма выплат за смену
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe"), Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal PayOut { get; set; }

        /// <summary>
        /// Сумма приходо-расходов за смену
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe"), Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal PayIncome { get; set; }

        /// <summary>
        /// Сумма наличных в кассе
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe"), Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal? CashRemain { get; set; }

        /// <summary>
        /// Сумма округлений за смену
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe"), Column(DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal CashDiff { get; set; }

        /// <summary>
        /// ИНН ЮЛ организации администратора
        /// </summary>
        [Column(DbType = "nvarchar(4000)")]
        public string TaxpayerIdNumber { get; set; }
    }
}
