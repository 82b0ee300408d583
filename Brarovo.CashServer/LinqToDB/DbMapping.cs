/*
 * Maps six database tables (pay in/out events, products, product groups, reserves, roles and
 * streets) to flat LinqToDB row classes. Their properties hold only plain values, and references
 * to other entities are stored as Guid keys. LinqToDB reads each class through its Table and
 * Column attributes, so the property set must match the physical table's columns. Many properties
 * carry two Column attributes. LinqToDB applies the one whose Configuration matches the active
 * mapping configuration, such as SQLite or SqlCe, and otherwise falls back to the attribute with
 * no Configuration. This lets one class serve databases that store Guids as uniqueidentifier or as
 * TEXT, and decimals at different precisions.
 */
using System;
using LinqToDB;
using LinqToDB.Mapping;

namespace Brarovo.CashServer.LinqToDB
{
    /// <summary>
    /// Row of the PayInOutEvents table. Cashier, accounts, counteragent, cash register and the
    /// other related entities appear only as nullable Guid keys, not as object references.
    /// </summary>
    [Table(Name = "PayInOutEvents")]
    internal sealed class PayInOutEventNoGuidToTypeMapping
    {
        /// <summary>
        /// The key is non-nullable. The default attribute declares it uniqueidentifier, and the
        /// SQLite configuration declares it TEXT, so both attributes must change together if the
        /// key column changes.
        /// </summary>
        [Column(DbType = "uniqueidentifier", CanBeNull = false, IsPrimaryKey = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = false, IsPrimaryKey = true)]
        public Guid Id { get; set; }

        /// <summary>
        /// A bare Column attribute takes the column name from the property and lets LinqToDB infer
        /// the database type and nullability from the CLR type.
        /// </summary>
        [Column]
        public DateTime Date { get; set; }

        /// <summary>
        /// Declared nvarchar(50), so event type strings must fit in 50 characters.
        /// </summary>
        [Column(DbType = "nvarchar(50)")]
        public string EventType { get; set; }

        /// <summary>
        /// No DbType is given outside SQLite, so the default type is inferred from Guid?. Only the
        /// SQLite configuration forces TEXT.
        /// </summary>
        [Column(CanBeNull = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? SessionId { get; set; }

        [Column(CanBeNull = true)]
        public int? SessionNum { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string AuthData { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string Comment { get; set; }

        /// <summary>
        /// The Guid references from here on share one pattern: uniqueidentifier by default, TEXT
        /// under SQLite, and nullable because the property type is Guid?.
        /// </summary>
        [Column(DbType = "uniqueidentifier")]
        [Column(Configuration = "SQLite", DbType = "TEXT")]
        public Guid? Cashier { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [Column(Configuration = "SQLite", DbType = "TEXT")]
        public Guid? Account { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [Column(Configuration = "SQLite", DbType = "TEXT")]
        public Guid? AccountTo { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [Column(Configuration = "SQLite", DbType = "TEXT")]
        public Guid? Counteragent { get; set; }

        [Column(DbType = "nvarchar(50)")]
        public string Type { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [Column(Configuration = "SQLite", DbType = "TEXT")]
        public Guid? PayInOutType { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string PaymentOwner { get; set; }

        /// <summary>
        /// Only SqlCe and SQLite get explicit types here, and both keep four decimal places.
        /// numeric(29,4) allows up to 25 integer digits. numeric(15,4) allows 11, so
        /// 12345678901.2345 fits the SQLite column. Other configurations use LinqToDB's inferred
        /// decimal type.
        /// </summary>
        [Column(Configuration = "SqlCe", DbType = "numeric(29,4)")]
        [Column(Configuration = "SQLite", DbType = "numeric(15,4)")]
        public decimal PaymentSum { get; set; }

        /// <summary>
        /// CanBeNull = true here states explicitly what Guid? would infer anyway.
        /// </summary>
        [Column(DbType = "uniqueidentifier", CanBeNull = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? CashRegister { get; set; }

        [Column(DbType = "uniqueidentifier", CanBeNull = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? ExternalCashDrawer { get; set; }

        [Column(DbType = "uniqueidentifier")]
        [Column(Configuration = "SQLite", DbType = "TEXT")]
        public Guid? CashFlowCategory { get; set; }

        [Column]
        public bool IsWaiterDebt { get; set; }

        [Column(CanBeNull = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? OrderId { get; set; }
    }

    /// <summary>
    /// Row of the Products table and the widest mapping here. Like ProductGroups and Roles, it
    /// carries Revision and Deleted columns. Categories, units, images, schemas and suppliers are
    /// held as nullable Guid keys.
    /// </summary>
    [Table(Name = "Products")]
    internal sealed class ProductNoGuidToTypeMapping
    {
        /// <summary>
        /// The default attribute has no DbType, so outside SQLite the key's database type is
        /// inferred from Guid.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", IsPrimaryKey = true)]
        public Guid Id { get; set; }

        [Column(CanBeNull = false)]
        public int Revision { get; set; }

        [Column(CanBeNull = false)]
        public bool Deleted { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string NameValue { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string NameResourceId { get; set; }

        /// <summary>
        /// The property is named Parent but maps to the ParentId column. The Name is repeated on
        /// the SQLite attribute because that attribute replaces the default one rather than being
        /// merged with it.
        /// </summary>
        [Column(Name = "ParentId", DbType = "uniqueidentifier", CanBeNull = true)]
        [Column(Name = "ParentId", Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? Parent { get; set; }

        [Column(DbType = "integer", CanBeNull = true)]
        public int? Color { get; set; }

        [Column(DbType = "integer", CanBeNull = true)]
        public int? FontColor { get; set; }

        [Column(CanBeNull = false)]
        public int Position { get; set; }

        /// <summary>
        /// Num and FastCode are declared non-nullable, so each row must carry a non-null string for
        /// them.
        /// </summary>
        [Column(DbType = "nvarchar(4000)", CanBeNull = false)]
        public string Num { get; set; }

        [Column(CanBeNull = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? ImageId { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = false)]
        public string FastCode { get; set; }

        [Column(CanBeNull = false)]
        public bool PrechequePrintable { get; set; }

        [Column(CanBeNull = false)]
        public bool ChequePrintable { get; set; }

        [Column(DbType = "nvarchar(50)", CanBeNull = true)]
        public string Type { get; set; }

        [Column(DbType = "uniqueidentifier", CanBeNull = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? ItemCategory { get; set; }

        [Column(DbType = "nvarchar(50)", CanBeNull = true)]
        public string TransferType { get; set; }

        [Column(DbType = "uniqueidentifier", CanBeNull = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? TaxCategory { get; set; }

        [Column(DbType = "uniqueidentifier", CanBeNull = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? CookingPlaceType { get; set; }

        [Column(CanBeNull = false)]
        public bool CookWithMainDish { get; set; }

        [Column(DbType = "uniqueidentifier", CanBeNull = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? Category { get; set; }

        [Column(CanBeNull = false)]
        public bool UseBalanceForSell { get; set; }

        [Column(CanBeNull = false)]
        public bool UseBalanceForInventory { get; set; }

        [Column(DbType = "uniqueidentifier", CanBeNull = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? MeasuringUnit { get; set; }

        /// <summary>
        /// The TimeSpan is stored in a bigint column. DataType.Int64 tells LinqToDB to convert the
        /// value to and from a 64-bit integer rather than a time type.
        /// </summary>
        [Column(DataType = DataType.Int64, DbType = "bigint", CanBeNull = true)]
        public TimeSpan ExpirationTime { get; set; }

        /// <summary>
        /// Long text uses ntext. The SqlCe attribute also sets DataType.NText, so LinqToDB treats
        /// the value as NText under that configuration, while other configurations leave the data
        /// type to inference.
        /// </summary>
        [Column(DbType = "ntext", CanBeNull = true)]
        [Column(Configuration = "SqlCe", DbType = "ntext", DataType = DataType.NText, CanBeNull = true)]
        public string Description { get; set; }

        [Column(CanBeNull = false)]
        public bool PrintOnAdd { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string FullName { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string FullNameEnglish { get; set; }

        [Column(DbType = "ntext", CanBeNull = true)]
        [Column(Configuration = "SqlCe", DbType = "ntext", DataType = DataType.NText, CanBeNull = true)]
        public string DescriptionEnglish { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string KitchenName { get; set; }

        [Column(CanBeNull = false)]
        public bool AmountIndependentOfParentAmount { get; set; }

        [Column(DbType = "uniqueidentifier", CanBeNull = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? AccountingCategory { get; set; }

        /// <summary>
        /// Same precision pair as PaymentSum in the PayInOutEvents mapping. Here the column is also
        /// declared non-nullable.
        /// </summary>
        [Column(Configuration = "SqlCe", DbType = "numeric(29,4)", CanBeNull = false)]
        [Column(Configuration = "SQLite", DbType = "numeric(15,4)", CanBeNull = false)]
        public decimal SalePrice { get; set; }

        [Column(CanBeNull = false)]
        public bool CanSetOpenPrice { get; set; }

        [Column(CanBeNull = true)]
        public int? DefaultCourse { get; set; }

        [Column(DbType = "uniqueidentifier", CanBeNull = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? OuterEconomicActivityNomenclatureCode { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string UzFiscalCode { get; set; }

        [Column(CanBeNull = false)]
        public bool CanChangeCookedDishAmount { get; set; }

        [Column(CanBeNull = false)]
        public bool IsIncludedInMenuDefault { get; set; }

        /// <summary>
        /// The database column is IsFlyerProgram. Only the property name differs, so raw SQL must
        /// use the column name.
        /// </summary>
        [Column(Name = "IsFlyerProgram", CanBeNull = false)]
        public bool IsFlyerProgramCore { get; set; }

        [Column(CanBeNull = false)]
        public bool IsForPurchase { get; set; }

        [Column(DbType = "uniqueidentifier", CanBeNull = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? InvoiceSupplier { get; set; }

        /// <summary>
        /// Weight uses the same four-decimal precision split as SalePrice.
        /// </summary>
        [Column(Configuration = "SqlCe", DbType = "numeric(29,4)", CanBeNull = false)]
        [Column(Configuration = "SQLite", DbType = "numeric(15,4)", CanBeNull = false)]
        public decimal UnitWeight { get; set; }

        [Column(CanBeNull = false)]
        public bool IsCalculatedUnitWeight { get; set; }

        [Column(DbType = "uniqueidentifier", CanBeNull = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? Scale { get; set; }

        [Column(DbType = "uniqueidentifier", CanBeNull = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? ModifierSchema { get; set; }
    }

    /// <summary>
    /// Row of the ProductGroups table. Its columns from Id through ImageId, plus FastCode, have the
    /// same names and types as in Products. It adds a nullable visibility flag.
    /// </summary>
    [Table(Name = "ProductGroups")]
    internal sealed class ProductGroupNoGuidToTypeMapping
    {
        [Column(IsPrimaryKey = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", IsPrimaryKey = true)]
        public Guid Id { get; set; }

        [Column(CanBeNull = false)]
        public int Revision { get; set; }

        [Column(CanBeNull = false)]
        public bool Deleted { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string NameValue { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string NameResourceId { get; set; }

        [Column(Name = "ParentId", DbType = "uniqueidentifier", CanBeNull = true)]
        [Column(Name = "ParentId", Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? Parent { get; set; }

        [Column(DbType = "integer", CanBeNull = true)]
        public int? Color { get; set; }

        [Column(DbType = "integer", CanBeNull = true)]
        public int? FontColor { get; set; }

        [Column(CanBeNull = false)]
        public int Position { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = false)]
        public string Num { get; set; }

        [Column(CanBeNull = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? ImageId { get; set; }

        /// <summary>
        /// Unlike the other flags in these mappings, this one is nullable, so a row can hold
        /// neither true nor false.
        /// </summary>
        [Column(CanBeNull = true)]
        public bool? IsVisibleInCurrentDepartment { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = false)]
        public string FastCode { get; set; }
    }

    /// <summary>
    /// Row of the Reserves table. It keeps three revision counters (Revision, SyncRevision and
    /// LocalRevision) and the terminal that last changed the row. OrderId and ExternalId are
    /// required Guids, while the creator and modifier user keys are optional.
    /// </summary>
    [Table(Name = "Reserves")]
    internal sealed class ReserveNoGuidToTypeMapping
    {
        [Column(IsPrimaryKey = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", IsPrimaryKey = true)]
        public Guid Id { get; set; }

        [Column(CanBeNull = false)]
        public DateTime Created { get; set; }

        /// <summary>
        /// A non-nullable Guid. Under SQLite it is stored as TEXT like every other Guid here.
        /// </summary>
        [Column(CanBeNull = false)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = false)]
        public Guid LastChangedTerminalId { get; set; }

        [Column(CanBeNull = false)]
        public int Revision { get; set; }

        [Column(CanBeNull = false)]
        public int SyncRevision { get; set; }

        [Column(CanBeNull = false)]
        public int LocalRevision { get; set; }

        [Column(CanBeNull = false)]
        public DateTime DateTime { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = false)]
        public string ActivityType { get; set; }

        [Column(CanBeNull = false)]
        public int GuestsCount { get; set; }

        /// <summary>
        /// Stored as a 64-bit integer in a bigint column, the same way as the TimeSpan columns in
        /// Products and Roles.
        /// </summary>
        [Column(DataType = DataType.Int64, DbType = "bigint", CanBeNull = true)]
        public TimeSpan Duration { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = false)]
        public string Comment { get; set; }

        [Column(CanBeNull = false)]
        public bool ShouldRemind { get; set; }

        /// <summary>
        /// The property is named CreatedBy but maps to the CreatedByUserId column. ModifiedBy below
        /// maps to ModifiedByUserId the same way, with the Name repeated on both attributes.
        /// </summary>
        [Column(Name = "CreatedByUserId", DbType = "uniqueidentifier", CanBeNull = true)]
        [Column(Name = "CreatedByUserId", Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? CreatedBy { get; set; }

        [Column(Name = "ModifiedByUserId", DbType = "uniqueidentifier", CanBeNull = true)]
        [Column(Name = "ModifiedByUserId", Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? ModifiedBy { get; set; }

        [Column(CanBeNull = false)]
        public DateTime Modified { get; set; }

        /// <summary>
        /// Nullable DateTime with a bare Column, so the column's nullability is inferred from the
        /// property type.
        /// </summary>
        [Column]
        public DateTime? GuestComing { get; set; }

        [Column]
        public DateTime? GuestGoOut { get; set; }

        /// <summary>
        /// Status and CancelCause are stored as plain integers. No enum mapping appears here.
        /// </summary>
        [Column(CanBeNull = false)]
        public int Status { get; set; }

        [Column(CanBeNull = false)]
        public int CancelCause { get; set; }

        [Column(CanBeNull = false)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = false)]
        public Guid OrderId { get; set; }

        [Column(CanBeNull = false)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = false)]
        public Guid ExternalId { get; set; }

        [Column(CanBeNull = false)]
        public int Number { get; set; }

        [Column(CanBeNull = false)]
        public bool IsBanquet { get; set; }

        [Column(DbType = "uniqueidentifier", CanBeNull = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid CustomerId { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string Phone { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string Email { get; set; }
    }

    /// <summary>
    /// Row of the Roles table. It has the same Revision, Deleted and name columns as Products and
    /// ProductGroups, plus admin, schedule and attendance settings.
    /// </summary>
    [Table(Name = "Roles")]
    internal sealed class RoleNoGuidToTypeMapping
    {
        [Column(IsPrimaryKey = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", IsPrimaryKey = true)]
        public Guid Id { get; set; }

        [Column(CanBeNull = false)]
        public int Revision { get; set; }

        [Column(CanBeNull = false)]
        public bool Deleted { get; set; }

        [Column(CanBeNull = false)]
        public bool IsAdmin { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string NameValue { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string NameResourceId { get; set; }

        [Column(DbType = "nvarchar(50)", CanBeNull = true)]
        public string ScheduleType { get; set; }

        [Column(CanBeNull = false)]
        public bool CanWorkBySubstitutedCard { get; set; }

        [Column(CanBeNull = false)]
        public bool RequiresConfirmationForWorkOutOfSchedule { get; set; }

        /// <summary>
        /// Stored as a 64-bit integer in a bigint column, like ExpirationTime in Products.
        /// </summary>
        [Column(DataType = DataType.Int64, DbType = "bigint", CanBeNull = true)]
        public TimeSpan AttendanceOvertime { get; set; }
    }
	
	/// <summary>
	/// Row of the Streets table. Unlike the other mappings, it versions rows with a long Timestamp,
	/// a TimestampId Guid and a LocalRevision. It marks removal with IsDeleted rather than Deleted,
	/// and keeps ExternalId as a string where Reserves uses a Guid.
	/// </summary>
	[Table(Name = "Streets")]
    internal sealed class StreetNoGuidToTypeMapping
    {
        [Column(IsPrimaryKey = true)]
        [Column(Configuration = "SQLite", DbType = "TEXT", IsPrimaryKey = true)]
        public Guid Id { get; set; }

        [Column(CanBeNull = false)]
        public int LocalRevision { get; set; }

        [Column(CanBeNull = false)]
        public long Timestamp { get; set; }

        [Column(CanBeNull = false)]
        [Column(Configuration = "SQLite", DbType = "TEXT", CanBeNull = false)]
        public Guid TimestampId { get; set; }

        /// <summary>
        /// Street names are limited to nvarchar(255), shorter than the 4000-character name columns
        /// of the other tables.
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Name { get; set; }

        [Column(CanBeNull = false)]
        public bool IsDeleted { get; set; }

        [Column(CanBeNull = false)]
        public bool IsKnownToRms { get; set; }

        /// <summary>
        /// The property is named City but maps to the CityId column. The Name is repeated on the
        /// SQLite attribute for the same reason as ParentId in Products.
        /// </summary>
        [Column(Name = "CityId", DbType = "uniqueidentifier", CanBeNull = true)]
        [Column(Name = "CityId", Configuration = "SQLite", DbType = "TEXT", CanBeNull = true)]
        public Guid? City { get; set; }

        [Column(DbType = "nvarchar(4000)")]
        public string ExternalId { get; set; }
    }

}
