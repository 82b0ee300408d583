/*
 * Maps rows of the Permissions table, where each row pairs an owner id with a permission string of
 * up to 4000 characters and a PermissionState, all non-nullable.
 */
using System;
using System.Data;
using System.Transactions;
using LinqToDB;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.Data;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities
{
	[Table(Name = "Permissions")]
	[GenerateAdoNetHelpers]
	public sealed class PermissionsTableItem
	{
		/// <summary>
		/// The SQLite-only Column stores the owner Guid as case-insensitive TEXT.
		/// </summary>
		[Column(CanBeNull = false)]
		[IsForeignKey]
		[Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
		public Guid PermissionOwnerId { get; set; }

		[Column(CanBeNull = false, DbType = "nvarchar(4000)")]
		public string Permission { get; set; }

		[Column(CanBeNull = false)]
		public PermissionState PermissionState { get; set; }
	}
}
