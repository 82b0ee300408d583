/*
 * Maps ProductsCookingTimes rows that hold normal and peak cooking durations. ProductId is the
 * primary key, so each product has at most one row, unlike the other product tables here.
 */
using LinqToDB;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using System;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities
{
    [Table(Name = "ProductsCookingTimes")]
    [GenerateAdoNetHelpers]
    public sealed class ProductsCookingTimesTableItem
    {
        [Column(IsPrimaryKey = true), IsForeignKey]
        [Column(IsPrimaryKey = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ProductId { get; set; }
        /// <summary>
        /// Each TimeSpan is written to a bigint (Int64) column through the MemberMapper conversion.
        /// </summary>
        [Column(CanBeNull = true, DbType = "bigint", DataType = DataType.Int64), MemberMapper(typeof(TimeSpan))]
        public TimeSpan Normal { get; set; }
        [Column(CanBeNull = true, DbType = "bigint", DataType = DataType.Int64), MemberMapper(typeof(TimeSpan))]
        public TimeSpan Peak { get; set; }
    }
}
