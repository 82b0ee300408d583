using LinqToDB;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using System;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities
{
    /// <summary>
    /// Таблица интервалов действия сервисных сборов, установленных на блюда.
    /// </summary>
    [Table(Name = "RatesSchedulesRates")]
    [GenerateAdoNetHelpers]
    public sealed class RatesSchedulesRatesTableItem
    {
        /// <summary>
        /// Id блюда с установленным сервисным сбором.
        /// </summary>
        [Column(CanBeNull = false), IsForeignKey]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ProductId { get; set; }

        /// <summary>
        /// Id блюда с сервисным сбором.
        /// </summary>
        [Column(CanBeNull = false)]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid RateServiceProductId { get; set; }

        /// <summary>
        /// День расписания интервала действия сервисных сборов.
        /// </summary>
        [Column(CanBeNull = false)]
        public DayOfWeek IntervalDay { get; set; }

        /// <summary>
        /// Время начала расписания интервала действия сервисных сборов.
        /// </summary>
        [Column(CanBeNull = true, DbType = "bigint", DataType = DataType.Int64), MemberMapper(typeof(TimeSpan))]
        public TimeSpan IntervalBegin { get; set; }

        /// <summary>
        /// Время окончания расписания интервала действия сервисных сборов.
        /// </summary>
        [Column(CanBeNull = true, DbType = "bigint", DataType = DataType.Int64), MemberMapper(typeof(TimeSpan))]
        public TimeSpan IntervalEnd { get; set; }
    }
}
