/*
 * A LinqToDB connection over an existing DbConnection that exposes the locks database's version,
 * entity-lock and terminal-lock tables. The data provider is chosen from the connection passed in.
 */
using System.Data.Common;
using LinqToDB;
using LinqToDB.Data;
using Brarovo.CashServer.LinqToDB;

namespace Brarovo.CashServer.Sync.DataManager
{
	internal sealed class SynchronizationDataContext : DataConnection
	{
		public SynchronizationDataContext(DbConnection connection)
			: base(DatabaseManager.GetDataProvider(connection), connection)
		{
		}

		public ITable<DatabaseVersion> Versions => this.GetTable<DatabaseVersion>();
		public ITable<EntityLockInfo> EntityLocks => this.GetTable<EntityLockInfo>();
		public ITable<TerminalLockInfo> TerminalLocks => this.GetTable<TerminalLockInfo>();
	}
}
