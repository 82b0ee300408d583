using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using System;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.FrontEntities
{
    /// <summary>
    /// Модель столов забронированных под резервы
    /// </summary>
    [Table(Name = "ReservesTables")]
    [GenerateAdoNetHelpers]
    public sealed class ReservesTablesTableItem
    {
        /// <summary>
        /// Уникальный идентификатор бронирования
        /// </summary>
        [Column(CanBeNull = false), IsForeignKey]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ReserveId { get; set; }
        /// <summary>
        /// Уникальный идентификатор стола
        /// </summary>
        [Column(CanBeNull = false)]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid TableId { get; set; }
    }
}
