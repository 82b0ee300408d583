using System.Data.Linq.Mapping;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Search
{
    /// <summary>
    /// Синхронизирует ревизии между данными поиска и основной БД.
    /// </summary>
    [Table(Name = "SyncRevisions")]
    public sealed class SearchSyncRevision
    {
        /// <summary>
        /// One row per revision kind, keyed by Id.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>
        /// Value is the stored revision number.
        /// </summary>
        [Column(CanBeNull = false)]
        public int Value { get; set; }
    }
}
