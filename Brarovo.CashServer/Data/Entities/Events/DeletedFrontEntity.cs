/*
 * Row of DeletedFrontEntities recording a deleted front entity by id, with its type name, local
 * revision and date; the id is the key and is stored as NOCASE TEXT under SQLite.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;

namespace Brarovo.CashServer.Data.Entities.Events
{
    [Table("DeletedFrontEntities")]
    [GenerateAdoNetHelpers]
    public sealed class DeletedFrontEntity
    {
        [Column(IsPrimaryKey = true)]
        [Column(IsPrimaryKey = true, DbType = "TEXT",
            CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid Id { get; set; }

        [Column(Name = "Type", CanBeNull = false, DbType = "nvarchar(4000)")]
        public string Type { get; set; }

        [Column]
        public int LocalRevision { get; set; }

        [Column]
        public DateTime Date { get; set; }
    }
}
