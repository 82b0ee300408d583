/*
 * Maps one searchable street row of the Streets table through LinqToDB attributes: name, external
 * id and the city's name and id, all as non-null text, with a Guid Id next to the RowId primary
 * key.
 */
using System;

using Brarovo.CashServer.LinqToDB.SQLite;

using LinqToDB.Mapping;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Search
{
  [Table("Streets")]
  public sealed class SearchStreet : ISearchEntity
  {
    [Column, PrimaryKey]
    public long? RowId { get; set; }

    [Column, NotNull]
    [Unindexed]
    public Guid Id { get; set; }

    [Column, NotNull]
    public string Name { get; set; }

    [Column, NotNull]
    public string ExternalId { get; set; }
    // Город.
    [Column, NotNull]
    public string CityName { get; set; }

    [Column, NotNull]
    public string CityId { get; set; }
  }
}
