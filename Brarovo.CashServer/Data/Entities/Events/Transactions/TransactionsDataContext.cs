/*
 * LinqToDB data context for the front data transactions database, holding a single
 * FrontDataTransaction table. It can be built over a plain connection, an existing transaction or
 * a pooled SQLite connection. Each constructor forwards its source, the lock, the access mode and
 * the log writer to VersionedDbDataContext.
 */
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Threading;
using LinqToDB;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;

namespace Brarovo.CashServer.Data.Entities.Events.Transactions
{
	public sealed class TransactionsDataContext : VersionedDbDataContext
	{
		public TransactionsDataContext(DbConnection connection, ReaderWriterLockSlim sync, AccessMode mode, TextWriter logStream)
			: base(connection, sync, mode, logStream)
		{
		}

		public TransactionsDataContext(DbTransaction transaction, ReaderWriterLockSlim sync, AccessMode mode, TextWriter logStream)
			: base(transaction, sync, mode, logStream)
		{
		}

		public TransactionsDataContext(DbConnectionPool<SQLiteConnection, SQLiteTransaction, SQLiteCommand>.PooledDbConnection pooledDbConnection, ReaderWriterLockSlim sync, AccessMode mode, TextWriter logStream)
			: base(pooledDbConnection, sync, mode, logStream)
		{
		}

		#region Entities

		public ITable<FrontDataTransaction> Entities
		{
			get
			{
				return this.GetTable<FrontDataTransaction>();
			}
		}

		#endregion

		/// <summary>
		/// Because &amp;&amp; short-circuits, the table check runs only when the base check passes.
		/// A database without the FrontDataTransaction table is reported as not up to date.
		/// </summary>
		public override bool IsDbUpToDate()
		{
			return base.IsDbUpToDate() && this.EntityTableExists(Entities.TableName);
		}
	}
}
