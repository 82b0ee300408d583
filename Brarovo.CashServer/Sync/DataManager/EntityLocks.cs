/*
 * Lock rows. EntityLocks records the user and terminal holding a lock, keyed by entity id, so each
 * entity has at most one row. TerminalLocks stores only locked entity ids.
 */
using System;

using LinqToDB.Mapping;

using Brarovo.CashServer.LinqToDB.AdoNetHelpers;

namespace Brarovo.CashServer.Sync.DataManager
{
	[Table( Name = "EntityLocks" )]
	[GenerateAdoNetHelpers]
	public sealed class EntityLockInfo
	{
		[Column( IsPrimaryKey = true )]
		public Guid   EntityId   { get; set; }

		[Column(CanBeNull = false)]
		public Guid UserId { get; set; }

		[Column(CanBeNull = false)]
		public Guid TerminalId { get; set; }
	}

	[Table(Name = "TerminalLocks")]
	[GenerateAdoNetHelpers]
	public sealed class TerminalLockInfo
	{
		[Column(IsPrimaryKey = true)]
		public Guid EntityId { get; set; }
	}
}
