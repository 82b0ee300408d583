/*
 * Reads and writes rows of the TerminalLocks table in a SQL Server Compact database, where each
 * row holds a single EntityId column that is also its primary key. Like the other result-set
 * helpers, it caches column ordinals in a static container that EnsureColumnIndices fills from the
 * first result set it sees. Lookups seek on the primary key index, and the batch method ensures
 * that a row exists for each given lock and then removes the listed entity ids, all inside the
 * caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;

using Brarovo.CashServer.Sync.DataManager;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
	internal static class TerminalLockInfoHelpers
	{
		public const string TableName = "TerminalLocks";
		public const string PkIndexName = "PK_TerminalLocks";

		private static ColumnIndicesContainer columnIndices;

		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				if (columnIndices == null)
					throw new InvalidOperationException("Column indices for TerminalLockInfo haven't been initialized yet.");
				return columnIndices;
			}
		}

		internal static void EnsureColumnIndices(IDataRecord resultSet)
		{
			if (columnIndices != null)
				return;

			columnIndices = new ColumnIndicesContainer(resultSet);
		}

		/// <summary>
		/// Builds a lock from the current row; only EntityId is read.
		/// </summary>
		public static TerminalLockInfo Read(IDataRecord record)
		{
			if (record == null)
				throw new ArgumentNullException(nameof(record));

			return new TerminalLockInfo
			{
				EntityId = record.GetGuid(ColumnIndices.EntityId),
			};
		}

		public static IReadOnlyList<TerminalLockInfo> ReadAll(SqlCeConnection connection)
		{
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));

			using (var command = connection.CreateCommand())
				return ReadAll(command);
		}

		public static IReadOnlyList<TerminalLockInfo> ReadAll(SqlCeCommand command)
		{
			if (command == null)
				throw new ArgumentNullException(nameof(command));

			// Clears any transaction and opens the whole table directly by name.
			command.Transaction = null;
			command.CommandType = CommandType.TableDirect;
			command.CommandText = TableName;

			var result = new List<TerminalLockInfo>();

			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
			{
				EnsureColumnIndices(resultSet);
				while (resultSet.Read())
				{
					result.Add(Read(resultSet));
				}
			}
			return result;
		}

		/// <summary>
		/// Returns null when no lock row exists for the entity, so a null result means the entity
		/// is not locked in this table.
		/// </summary>
		public static TerminalLockInfo ReadOrDefault(SqlCeConnection connection, Guid entityId)
		{
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));

			using (var command = new SqlCeCommand(TableName, connection) { CommandType = CommandType.TableDirect, IndexName = PkIndexName, Transaction = null })
			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
			{
				EnsureColumnIndices(resultSet);
				bool seekSuccess = resultSet.Seek(DbSeekOptions.FirstEqual, entityId);
				if (!seekSuccess)
					return null;
				// Seek only positions the cursor; Read loads the row before its value is fetched.
				resultSet.Read();
				return Read(resultSet);
			}
		}

		/// <summary>
		/// Relies on ordinals cached earlier, since it does not call EnsureColumnIndices itself.
		/// </summary>
		public static void Insert(TerminalLockInfo terminalLockInfo, SqlCeResultSet resultSet)
		{
			if (terminalLockInfo == null)
				throw new ArgumentNullException(nameof(terminalLockInfo));
			if (resultSet == null)
				throw new ArgumentNullException(nameof(resultSet));

			var record = resultSet.CreateRecord();
			record.SetGuid(ColumnIndices.EntityId, terminalLockInfo.EntityId);

			resultSet.InsertChecked(record);
		}

		/// <summary>
		/// The key is the only column, so this loads the found row and writes it back without
		/// setting any value; the existing lock row stays as it was.
		/// </summary>
		public static void Update(TerminalLockInfo terminalLockInfo, SqlCeResultSet record)
		{
			if (terminalLockInfo == null)
				throw new ArgumentNullException(nameof(terminalLockInfo));
			if (record == null)
				throw new ArgumentNullException(nameof(record));

			record.Read();

			record.UpdateChecked();
		}

		public static void UpdateOrInsert(TerminalLockInfo terminalLockInfo, SqlCeTransaction transaction)
		{
			if (terminalLockInfo == null)
				throw new ArgumentNullException(nameof(terminalLockInfo));
			UpdateOrInsert(new[] { terminalLockInfo }, transaction);
		}

		/// <summary>
		/// Delegates with an empty delete list, so only upserts happen.
		/// </summary>
		public static void UpdateOrInsert(IReadOnlyCollection<TerminalLockInfo> terminalLockInfos, SqlCeTransaction transaction)
		{
			UpdateOrInsertAndDelete(terminalLockInfos, Array.Empty<Guid>(), transaction);
		}

		/// <summary>
		/// In effect guarantees that a row exists for each given EntityId, then removes the listed
		/// ids; onUpdate fires only for locks that were already present.
		/// </summary>
		public static void UpdateOrInsertAndDelete(IReadOnlyCollection<TerminalLockInfo> terminalLockInfos, IReadOnlyCollection<Guid> idsToDelete, SqlCeTransaction transaction, Action<TerminalLockInfo> onUpdate = null)
		{
			if (terminalLockInfos == null)
				throw new ArgumentNullException(nameof(terminalLockInfos));
			if (idsToDelete == null)
				throw new ArgumentNullException(nameof(idsToDelete));
			if (transaction == null)
				throw new ArgumentNullException(nameof(transaction));

			// Joins the caller's transaction, so inserts and deletes commit or roll back with it.
			using (var command = new SqlCeCommand(TableName, (SqlCeConnection)transaction.Connection, transaction) { CommandType = CommandType.TableDirect, IndexName = PkIndexName })
			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
			{
				EnsureColumnIndices(resultSet);
				foreach (var terminalLockInfo in terminalLockInfos)
				{
					bool seekSuccess = resultSet.Seek(DbSeekOptions.FirstEqual, terminalLockInfo.EntityId);
					if (seekSuccess)
					{
						Update(terminalLockInfo, resultSet);
						if (onUpdate != null)
							onUpdate(terminalLockInfo);
					}
					else
					{
						Insert(terminalLockInfo, resultSet);
					}
				}

				// Deletes run after the upserts, so an id present in both lists is removed;
				// unknown ids are ignored.
				foreach (var entityId in idsToDelete)
				{
					var found = resultSet.Seek(DbSeekOptions.FirstEqual, entityId);
					if (found)
					{
						resultSet.Read();
						resultSet.Delete();
					}
				}
			}
		}
		
		internal class ColumnIndicesContainer
		{	
			public readonly int EntityId;

			/// <summary>
			/// EntityId is resolved by name once and reused for every later result set.
			/// </summary>
			public ColumnIndicesContainer(IDataRecord resultSet)
			{
				EntityId = resultSet.GetOrdinal("EntityId");
			}
		}
	}
}
