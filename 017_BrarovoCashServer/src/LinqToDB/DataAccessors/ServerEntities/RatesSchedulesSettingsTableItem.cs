using LinqToDB;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using System;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities
{
    /// <summary>
    /// Таблица правил, определяющих установленные на блюда сервисные сборы. 
    /// </summary>
    [Table(Name = "RatesSchedulesSettings")]
    [GenerateAdoNetHelpers]
    public sealed class RatesSchedulesSettingsTableItem
    {
        /// <summary>
        /// Id блюда с установленным сервисным сбором. 
        /// </summary>
        [Column(CanBeNull = false), IsForeignKey]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ProductId { get; set; }

        /// <summary>
        /// Является ли установленный сервисный сбор относительным.
        /// </summary>
        [Column(CanBeNull = false)]
        public bool IsRelative { get; set; }

        /// <summary>
        /// Минимальное длительность установленного сервисного сбора.
        /// (Для абсолютных сервисных сборов поле не задается).
        /// </summary>
        [Column(CanBeNull = true, DbType = "bigint", DataType = DataType.Int64), MemberMapper(typeof(TimeSpan?))]
        public TimeSpan? MinimumDuration { get; set; }

        /// <summary>
        /// Длительность без сервисного сбора.
        /// </summary>
        [Column(CanBeNull = true, DbType = "bigint", DataType = DataType.Int64), MemberMapper(typeof(TimeSpan))]
        public TimeSpan DurationStep { get; set; }
    }
}
