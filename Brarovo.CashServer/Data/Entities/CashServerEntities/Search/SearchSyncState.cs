/*
 * Maps a SyncStates table row that holds a database Guid and the sync revision reached for it,
 * keyed by an integer Id.
 */
using System;

using LinqToDB.Mapping;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Search
{
  [Table("SyncStates")]
  public sealed class SearchSyncState
  {
    [Column, PrimaryKey]
    public int Id { get; set; }

    [Column, NotNull]
    public Guid DatabaseId { get; set; }

    [Column, NotNull]
    public int SyncRevision { get; set; }
  }
}
