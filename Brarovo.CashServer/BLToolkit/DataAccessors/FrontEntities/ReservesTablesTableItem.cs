/*
 * Maps a ReservesTables link row that pairs one reserve with one table. ReservesDataAccessor
 * builds these rows, inserts them in batches and deletes them by ReserveId.
 */
using System;
using System.Data.Linq.Mapping;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.BLToolkit.ResultSetHelpers;
using Guid = System.Guid;

namespace Brarovo.CashServer.BLToolkit.DataAccessors.FrontEntities
{
    [Table(Name = "ReservesTables")]
    [GenerateResultSetHelpers]
    internal sealed class ReservesTablesTableItem
    {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ReserveId { get; set; }
        [Column(CanBeNull = false)]
        public Guid TableId { get; set; }
    }
}
