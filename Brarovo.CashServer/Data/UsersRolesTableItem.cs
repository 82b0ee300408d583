using System;
using LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;

namespace Brarovo.CashServer.Data
{
	/// <summary>
	/// Запись о роли пользователя
	/// </summary>
	[global::LinqToDB.Mapping.Table("UsersRoles")]
	[GenerateAdoNetHelpers]
	public sealed class UsersRolesTableItem
	{
		/// <summary>
		/// Идентификатор пользователя.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = false)]
		[IsForeignKey]
		[global::LinqToDB.Mapping.Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite)]
		public Guid UserId { get; set; }

		/// <summary>
		/// Идентификатор роли.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = false)]
		[global::LinqToDB.Mapping.Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite)]
		public Guid RoleId { get; set; }
	}
}
