/*
 * Keeps a lock database file and an on-disk queue of entity ids under one directory and guards
 * both with one lock object. Init must run first. It migrates or deletes outdated database files,
 * creates a fresh database when the file is missing, then leaves a single connection open and
 * loads the queue file. Every later read or write checks that Init has run and Dispose has not. It
 * then works on that shared connection while holding syncObj, so database calls and queue changes
 * never overlap. Writes run inside a transaction that commits only if the whole batch succeeds.
 */
using LinqToDB;
using LinqToDB.Data;
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Collections.Generic;
using log4net;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Xml;
using Brarovo.CashServer.Services;

using IxteMex.Common.Core;

namespace Brarovo.CashServer.Sync.DataManager
{
	internal sealed class SynchronizationDataManager : ISynchronizationDataManager
	{
		/// <summary>
		/// The first access resolves the registered implementation from the DI container, and later
		/// accesses reuse that same object.
		/// </summary>
		public static ISynchronizationDataManager Instance => CachedInstance.Value;

		private readonly ILog log = LogFactory.Instance.GetLogger<SynchronizationDataManager>();

		private readonly object syncObj = new object();
		/// <summary>
		/// The in-memory copy of the queue file. Every change is written back to the file through
		/// Save while syncObj is held.
		/// </summary>
		private readonly List<Guid> updatingObjectsIds = new List<Guid>();

		private DbConnection dbConnection;

		private bool initialized;
		private bool disposed;

		private string updatingObjectsQueueFilePath;

		private ISqlCeToSQLiteMigrator sqlCeToSqLiteMigrator;

		private static readonly Lazy<ISynchronizationDataManager> CachedInstance = new Lazy<ISynchronizationDataManager>(
			() => DiHelper.Container.Resolve<ISynchronizationDataManager>()
		);

		/// <summary>
		/// The state flags are checked before the lock is taken. Once Init has succeeded or Dispose
		/// has run, a second call throws. When verifyDatabase is false, the repair step is skipped.
		/// </summary>
		public void Init(bool verifyDatabase)
		{
			// A null migrator skips the whole conversion of the older-format file below.
			sqlCeToSqLiteMigrator = DiHelper.Container.Resolve<ISqlCeToSQLiteMigrator>();
			if (disposed)
			{
				throw new ObjectDisposedException(nameof(SynchronizationDataManager));
			}
			if (initialized)
			{
				throw new InvalidOperationException("Service has already been initialized.");
			}
			lock (syncObj)
			{
				var dataDirectoryPath = Path.Combine(
					HomePathHelper.EntitiesStoragePath,
					SynchronizationDataManagerConfig.SynchronizationDataDirectoryName
				);
				if (!Directory.Exists(dataDirectoryPath))
				{
					log.InfoFormat("Database directory doesn't exist. Creating {0}", dataDirectoryPath);
					Directory.CreateDirectory(dataDirectoryPath);
				}

				updatingObjectsQueueFilePath = Path.Combine(dataDirectoryPath, SynchronizationDataManagerConfig.UpdatingObjectsQueueFileName);

				var databaseFilePath = Path.Combine(
					dataDirectoryPath,
					SynchronizationDataManagerConfig.LocksDatabaseFileName
				);

				string connectionString = string.Format(SynchronizationDataManagerConfig.ConnectionStringFormat, databaseFilePath);

				// An older-format file sits next to the new one with the migrator's extension. A
				// version check may delete it, so its locks are copied only if the file survives.
				// Any file still present afterwards is backed up and deleted, so migration is
				// attempted once.
				if (sqlCeToSqLiteMigrator != null)
				{
					string sqlceDatabaseFilePath = Path.ChangeExtension(databaseFilePath, sqlCeToSqLiteMigrator.FileExtensionSqlCe);
					if (File.Exists(sqlceDatabaseFilePath))
					{
						using (var connSqlCe = sqlCeToSqLiteMigrator.CreateSqlCeDatabaseConnection(sqlceDatabaseFilePath))
						{
							CheckDatabaseVersion(sqlceDatabaseFilePath, connSqlCe);

							if (File.Exists(sqlceDatabaseFilePath))
							{
								sqlCeToSqLiteMigrator.CopyLocksFromSqlCeToSQLite(connSqlCe, databaseFilePath, log, typeof(SynchronizationDataContext).GetAllITableTypes());
							}
						}
						if (File.Exists(sqlceDatabaseFilePath))
						{
							DatabaseManager.BackupDb(sqlceDatabaseFilePath, "dd.MM.yyyy.HH.mm.ss.f");

							File.Delete(sqlceDatabaseFilePath);
							log.Debug($"Database file '{sqlceDatabaseFilePath}' is deleted.");
						}
					}
				}

				if (verifyDatabase)
				{
					DatabaseManager.VerifyAndRepairDatabase(connectionString, log);
				}

				// The version check opens the connection and may delete an outdated or unreadable
				// file. The second File.Exists then sees that deletion, so a new database with the
				// current version row is created in its place.
				dbConnection = DatabaseManager.CreateConnection(connectionString, false);
				using (var context = new SynchronizationDataContext(dbConnection))
				{
					if (File.Exists(databaseFilePath))
					{
						CheckDatabaseVersion(databaseFilePath, dbConnection);
					}
					
					if (!File.Exists(databaseFilePath))
					{
						var databaseVersion = DatabaseVersion.Current;
						log.InfoFormat("Locks database doesn't exist. Creating {0}: version = {1}", databaseFilePath, databaseVersion.Version);
						context.CreateDatabase(databaseFilePath);
						context.Insert(databaseVersion);
					}
				}

				// CheckDatabaseVersion leaves the connection open when the version is current. It
				// is closed here so ShrinkDb works on the file through its own connection string,
				// then reopened for the lifetime of the manager.
				if (dbConnection.State == ConnectionState.Open)
				{
					dbConnection.Close();
				}

				DatabaseManager.ShrinkDb(dbConnection.ConnectionString, log, writeDebugLog: false);

				dbConnection.Open();

				// Anything other than a successful load, or a null list, leaves the queue empty
				// rather than failing Init.
				if (SafeObjectStateSaver.TryLoadFromFileSafe(updatingObjectsQueueFilePath, out List<Guid> entityIds) == LoadState.Success)
				{
					if (entityIds != null)
					{
						updatingObjectsIds.Set(entityIds);
					}
				}

				initialized = true;
				log.Debug($"{nameof(SynchronizationDataManager)} initialized");
			}
		}

		/// <summary>
		/// Opens the connection and expects exactly one version row. An outdated version or a
		/// DbException closes the connection and deletes the file. Single() throws
		/// InvalidOperationException on zero or several rows, and that exception propagates to the
		/// caller. When the version is current, the connection is left open.
		/// </summary>
		private void CheckDatabaseVersion(string databaseFilePath, DbConnection dbConnection)
		{
			dbConnection.Open();
			try
			{
				var databaseVersion = DatabaseVersionHelpers.ReadAll(dbConnection).Single();
				if (!databaseVersion.IsCurrent)
				{
					log.InfoFormat("Locks database is outdated: version = {0}. Deleting database file...", databaseVersion.Version);
					dbConnection.Close();
					File.Delete(databaseFilePath);
				}
			}
			catch (DbException ex)
			{
				log.Error("Locks database version check failed. Deleting database file.", ex);
				dbConnection.Close();
				File.Delete(databaseFilePath);
			}
		}

		/// <summary>
		/// Does nothing if Init never succeeded or Dispose already ran. After this, every guarded
		/// method throws ObjectDisposedException.
		/// </summary>
		public void Dispose()
		{
			lock (syncObj)
			{
				if (!initialized || disposed)
				{
					return;
				}
				dbConnection.Dispose();
				disposed = true;
				log.Debug($"{nameof(SynchronizationDataManager)} disposed");
			}
		}

		public IReadOnlyCollection<EntityLockInfo> LoadEntityLocks()
		{
			return ExecuteOnDbConnection(EntityLockInfoHelpers.ReadAll);
		}

		/// <summary>
		/// A null collection throws ArgumentNullException and an empty one throws
		/// ArgumentException. No transaction is opened for nothing to write.
		/// </summary>
		public void SaveEntityLocks(ICollection<EntityLockInfo> entityLocks)
		{
			if (entityLocks == null)
			{
				throw new ArgumentNullException(nameof(entityLocks));
			}
			if (entityLocks.Count == 0)
			{
				throw new ArgumentException("There are no entity locks to save", nameof(entityLocks));
			}
			ExecuteOnDbManager(dbManager => dbManager.BulkCopyWa(entityLocks));
		}

		public void DeleteEntityLocks(ICollection<Guid> lockedEntityIds)
		{
			if (lockedEntityIds == null)
			{
				throw new ArgumentNullException(nameof(lockedEntityIds));
			}
			if (lockedEntityIds.Count == 0)
			{
				throw new ArgumentException("There are no entity locks to delete", nameof(lockedEntityIds));
			}
			// One parameterized command is reused, and only its value changes per id. All deletes
			// share one transaction, so an exception midway commits none of them.
			ExecuteOnDbManager(dbManager =>
			{
				var command = dbManager.SetCommand(
					"delete from EntityLocks where EntityId = @Id",
					new DataParameter("@Id", DbCommandExtensions.GetGuidDbType())
				);
				foreach (var entityId in lockedEntityIds)
				{
					command.Parameters[0].Value = entityId.ToDbCommandParameter();
					command.Execute();
				}
			});
		}

		public IReadOnlyCollection<Guid> LoadTerminalLocks()
		{
			var entityLocks = ExecuteOnDbConnection(TerminalLockInfoHelpers.ReadAll);
			// Only the ids are returned; the TerminalLockInfo wrappers are dropped.
			var result = entityLocks.Select(x => x.EntityId).ToList();
			return result;
		}

		public void SaveTerminalLocks(ICollection<Guid> terminalLocks)
		{
			if (terminalLocks == null)
			{
				throw new ArgumentNullException(nameof(terminalLocks));
			}
			if (terminalLocks.Count == 0)
			{
				throw new ArgumentException("There are no terminal locks to save", nameof(terminalLocks));
			}
			ExecuteOnDbManager(dbManager => dbManager.BulkCopyWa(terminalLocks.Select(id => new TerminalLockInfo { EntityId = id })));
		}

		public void DeleteTerminalLocks(ICollection<Guid> terminalLocks)
		{
			if (terminalLocks == null)
			{
				throw new ArgumentNullException(nameof(terminalLocks));
			}
			if (terminalLocks.Count == 0)
			{
				throw new ArgumentException("There are no terminal locks to delete", nameof(terminalLocks));
			}
			ExecuteOnDbManager(dbManager =>
			{
				var command = dbManager.SetCommand(
					"delete from TerminalLocks where EntityId = @Id",
					new DataParameter("@Id", DbCommandExtensions.GetGuidDbType())
				);
				foreach (var terminalLock in terminalLocks)
				{
					command.Parameters[0].Value = terminalLock.ToDbCommandParameter();
					command.Execute();
				}
			});
		}

		public ICollection<Guid> PeekUpdatingEntities()
		{
			lock (syncObj)
			{
				if (!initialized)
				{
					throw new InvalidOperationException($"{nameof(SynchronizationDataManager)} is not initialized.");
				}
				if (disposed)
				{
					throw new ObjectDisposedException(nameof(SynchronizationDataManager), $"{nameof(SynchronizationDataManager)} has already been disposed.");
				}
				// Returns a copy, so later enqueues or dequeues do not change what the caller
				// holds. An empty queue gives the shared empty array.
				return updatingObjectsIds.Count == 0 ? Array.Empty<Guid>() : updatingObjectsIds.ToArray();
			}
		}

		public void DequeueUpdatingEntity(Guid entityId)
		{
			lock (syncObj)
			{
				if (!initialized)
				{
					throw new InvalidOperationException($"{nameof(SynchronizationDataManager)} is not initialized.");
				}
				if (disposed)
				{
					throw new ObjectDisposedException(nameof(SynchronizationDataManager), $"{nameof(SynchronizationDataManager)} has already been disposed.");
				}
				// An id that is not queued leaves the list unchanged, but the file is still
				// rewritten.
				updatingObjectsIds.Remove(entityId);
				Save();
			}
		}

		public void EnqueueUpdatingEntities(IEnumerable<Guid> entityIds)
		{
			lock (syncObj)
			{
				if (!initialized)
				{
					throw new InvalidOperationException($"{nameof(SynchronizationDataManager)} is not initialized.");
				}
				if (disposed)
				{
					throw new ObjectDisposedException(nameof(SynchronizationDataManager), $"{nameof(SynchronizationDataManager)} has already been disposed.");
				}
				// Where is evaluated item by item while adding, so duplicates inside the input are
				// skipped too. For example, queue [A] plus input [A, B, B] becomes [A, B].
				foreach (var objectId in entityIds.Where(objectId => !updatingObjectsIds.Contains(objectId)))
				{
					updatingObjectsIds.Add(objectId);
				}
				Save();
			}
		}

		private void Save()
		{
			SafeObjectStateSaver.SaveToFile(updatingObjectsQueueFilePath, updatingObjectsIds);
		}

		/// <summary>
		/// The delegate runs while syncObj is held, so no database access can interleave with
		/// another or with queue changes.
		/// </summary>
		private T ExecuteOnDbConnection<T>(Func<DbConnection, T> func)
		{
			lock (syncObj)
			{
				if (!initialized)
				{
					throw new InvalidOperationException($"{nameof(SynchronizationDataManager)} is not initialized.");
				}
				if (disposed)
				{
					throw new ObjectDisposedException(nameof(SynchronizationDataManager), $"{nameof(SynchronizationDataManager)} has already been disposed.");
				}
				return func(dbConnection);
			}
		}

		/// <summary>
		/// Wraps the action in a transaction on the shared connection and commits only after it
		/// returns without throwing. Unit.Default is only a dummy result so the generic
		/// ExecuteOnDbConnection can be reused.
		/// </summary>
		private void ExecuteOnDbManager(Action<DataConnection> func)
		{
			ExecuteOnDbConnection(
				// ReSharper disable once AccessToDisposedClosure
				connection =>
				{
					using (var dbTransaction = dbConnection.BeginTransaction())
					using (var dbManager = new DataConnection(DatabaseManager.GetDataProvider(dbTransaction.Connection), dbTransaction))
					{
						func(dbManager);
						dbTransaction.Commit();
						return Unit.Default;
					}
				});
		}
	}
}
