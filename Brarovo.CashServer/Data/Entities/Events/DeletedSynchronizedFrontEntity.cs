/*
 * Record of a deleted synchronized entity in the DeletedEntities table, keyed by its id, with its
 * type name, revision and date.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;

namespace Brarovo.CashServer.Data.Entities.Events
{
	[Table("DeletedEntities")]
	[GenerateAdoNetHelpers]
	public sealed class DeletedSynchronizedFrontEntity
	{
		/// <summary>
		/// On SQLite the key is TEXT compared with COLLATE NOCASE.
		/// </summary>
		[Column(IsPrimaryKey = true), Column(IsPrimaryKey = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
		public Guid Id { get; set; }

		[Column(Name = "Type", DbType = "nvarchar(4000)", CanBeNull = false)]
		public string Type { get; set; }

		/// <summary>
		/// Stored in a column named Revision.
		/// </summary>
		[Column(Name = "Revision")]
		public int SyncRevision { get; set; }

		[Column]
		public DateTime Date { get; set; }
	}
}
