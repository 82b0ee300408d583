/*
 * Row of the UploadQueue table, mapped through LinqToDB, holding one entity's id, type name,
 * deletion flag and optional XML body.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;

namespace Brarovo.CashServer.Data.Entities.Events
{
	/// <summary>
	/// UploadQueue: Items to be transferred to RMS
	/// </summary>
	[Table("UploadQueue")]
	[GenerateAdoNetHelpers]
	public sealed class UploadQueueItem
	{
		[Column(IsPrimaryKey = true)]
		public int Index { get; set; }

		/// <summary>
		/// On SQLite the Guid is stored as TEXT with COLLATE NOCASE, so id comparisons there ignore
		/// letter case; other providers use the default mapping.
		/// </summary>
		[Column(CanBeNull = false), Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
		public Guid Id { get; set; }

		[Column(CanBeNull = false, DbType = "nvarchar(4000)")]
		public string Type { get; set; }

		[Column(CanBeNull = false)]
		public bool IsDeleted { get; set; }

		/// <summary>
		/// Nullable: a row may have no XML body; SqlCe gets an explicit NText data type.
		/// </summary>
		[Column(DbType = "ntext",CanBeNull = true), Column(DataType = LinqToDB.DataType.NText, CanBeNull = true, DbType = "ntext", Configuration = "SqlCe")]
		public string Xml { get; set; }
	}
}
