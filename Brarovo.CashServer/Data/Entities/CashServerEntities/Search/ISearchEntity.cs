using System;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Search
{
    /// <summary>
    /// A row of a full-text search table; a search returns the ids of the matching entities.
    /// </summary>
    public interface ISearchEntity
    {
        Guid Id { get; }
        long? RowId { get; }
    }
}
