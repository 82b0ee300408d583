using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;

namespace Brarovo.CashServer.Data.Entities.Common
{
	/// <summary>
	/// Состояние синхронизации.
	/// </summary>
	[Table(Name = nameof(SyncState) + "s")]
	[GenerateAdoNetHelpers]
	public sealed class SyncState
	{
		/// <summary>
		/// Идентификатор агента.
		/// </summary>
		[Column(IsPrimaryKey = true)]
		[AdoNetCompoundColumn(IsPrimaryKey = true)]
		public Guid AgentId { get; set; }

		/// <summary>
		/// Идентификатор базы данных.
		/// </summary>
		[Column(CanBeNull = false)]
		[AdoNetCompoundColumn(CanBeNull = false)]
		public Guid DatabaseId { get; set; }

		/// <summary>
		/// Номер ревизии последней синхронизации агента Ux с этой базой.
		/// </summary>
		[Column(CanBeNull = false)]
		public int MaxRevision { get; set; }

		/// <summary>
		/// Номер ревизии последней синхронизации с RMS.
		/// </summary>
		[Column(CanBeNull = false)]
		public int SyncRevision { get; set; }
	}
}
