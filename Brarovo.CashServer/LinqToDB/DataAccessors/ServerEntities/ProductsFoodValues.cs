/*
 * Maps a product's food values and its rate schedule to LinqToDB row classes. Each is tied to its
 * product by a ProductId marked IsForeignKey and given generated ADO.NET helpers. The decimal
 * nutrient columns switch precision by configuration, as the other product tables do. Durations
 * and interval bounds are TimeSpan values kept in bigint columns through MemberMapper. A schedule
 * has a settings row and rate rows, and each rate names a service product for one weekday
 * interval.
 */
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities {
    using System;

    using global::LinqToDB;
    using global::LinqToDB.Data;
    using global::LinqToDB.DataProvider;
    using global::LinqToDB.DataProvider.SQLite;
    using global::LinqToDB.DataProvider.SqlCe;
    using global::LinqToDB.Mapping;

    using Brarovo.CashServer.LinqToDB.MemberAccessor;

    [Table("ProductsFoodValues")]
    [GenerateAdoNetHelpers]
    internal sealed class ProductsFoodValuesTableItem {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }

        /// <summary>
        /// SizeId is the one nullable Guid here, so a food value row need not name a size.
        /// </summary>
        [Column(CanBeNull = true)]
        public Guid? SizeId { get; set; }

        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe", CanBeNull = false)]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite", CanBeNull = false)]
        public decimal Fat { get; set; }

        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe", CanBeNull = false)]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite", CanBeNull = false)]
        public decimal Protein { get; set; }

        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe", CanBeNull = false)]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite", CanBeNull = false)]
        public decimal Carbohydrate { get; set; }

        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe", CanBeNull = false)]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite", CanBeNull = false)]
        public decimal Caloricity { get; set; }

        /// <summary>
        /// With no configuration the column is plain ntext. Under SqlCe, the second attribute
        /// applies instead and also sets DataType.NText, since LinqToDB uses the attribute whose
        /// Configuration matches.
        /// </summary>
        [Column(DbType = "ntext", CanBeNull = true)]
        [Column(DataType = DataType.NText, DbType = "ntext", Configuration = "SqlCe", CanBeNull = true)]
        public string DepartmentIds { get; set; }
    }

    [Table("RatesSchedulesSettings")]
    [GenerateAdoNetHelpers]
    internal sealed class RatesSchedulesSettingsTableItem {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }

        [Column(CanBeNull = false)]
        public bool IsRelative { get; set; }

        /// <summary>
        /// MinimumDuration alone is a nullable TimeSpan with a MemberMapper for TimeSpan?, so a
        /// missing minimum stays null rather than reading as a zero duration.
        /// </summary>
        [Column(DataType = DataType.Int64, DbType = "bigint", CanBeNull = true), MemberMapper(typeof(TimeSpan?))]
        public TimeSpan? MinimumDuration { get; set; }

        [Column(DataType = DataType.Int64, DbType = "bigint", CanBeNull = true), MemberMapper(typeof(TimeSpan))]
        public TimeSpan DurationStep { get; set; }
    }

    [Table("RatesSchedulesRates")]
    [GenerateAdoNetHelpers]
    internal sealed class RatesSchedulesRatesTableItem {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }

        [Column(CanBeNull = false)]
        public Guid RateServiceProductId { get; set; }

        /// <summary>
        /// IntervalDay holds a DayOfWeek value, Sunday through Saturday, and pairs with the
        /// IntervalBegin and IntervalEnd bounds below.
        /// </summary>
        [Column(CanBeNull = false)]
        public DayOfWeek IntervalDay { get; set; }

        [Column(DataType = DataType.Int64, DbType = "bigint", CanBeNull = true), MemberMapper(typeof(TimeSpan))]
        public TimeSpan IntervalBegin { get; set; }

        [Column(DataType = DataType.Int64, DbType = "bigint", CanBeNull = true), MemberMapper(typeof(TimeSpan))]
        public TimeSpan IntervalEnd { get; set; }
    }
}
