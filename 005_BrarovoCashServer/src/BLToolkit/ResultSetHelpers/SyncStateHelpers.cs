/*
 * Reads and writes rows of the SyncStates table in a SQL Server Compact database, where each row
 * is keyed by AgentId and holds a DatabaseId plus two revision counters. Column ordinals are
 * cached once in a static container by EnsureColumnIndices, which every reading or batch entry
 * point calls before touching columns. Single-row lookups seek on the primary key index, and the
 * batch method upserts all given states and then deletes the listed agent ids within the caller's
 * transaction through one updatable result set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;

using Brarovo.CashServer.Data.Entities.Common;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
	internal static class SyncStateHelpers
	{
		public const string TableName = "SyncStates";
		public const string PkIndexName = "PK_SyncStates";

		private static ColumnIndicesContainer columnIndices;

		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				if (columnIndices == null)
					throw new InvalidOperationException("Column indices for SyncState haven't been initialized yet.");
				return columnIndices;
			}
		}

		/// <summary>
		/// The first result set seen fixes the ordinals for every later call.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord resultSet)
		{
			if (columnIndices != null)
				return;

			columnIndices = new ColumnIndicesContainer(resultSet);
		}

		/// <summary>
		/// Expects the record to be positioned on a row already.
		/// </summary>
		public static SyncState Read(IDataRecord record)
		{
			if (record == null)
				throw new ArgumentNullException(nameof(record));

			return new SyncState
			{
				AgentId = record.GetGuid(ColumnIndices.AgentId),
				DatabaseId = record.GetGuid(ColumnIndices.DatabaseId),
				MaxRevision = record.GetInt32(ColumnIndices.MaxRevision),
				SyncRevision = record.GetInt32(ColumnIndices.SyncRevision)
			};
		}

		public static IReadOnlyList<SyncState> ReadAll(SqlCeConnection connection)
		{
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));

			using (var command = connection.CreateCommand())
				return ReadAll(command);
		}

		public static IReadOnlyList<SyncState> ReadAll(SqlCeCommand command)
		{
			if (command == null)
				throw new ArgumentNullException(nameof(command));

			// Reads outside any transaction, over the whole table opened by name.
			command.Transaction = null;
			command.CommandType = CommandType.TableDirect;
			command.CommandText = TableName;

			var result = new List<SyncState>();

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
		/// Returns null when no row has this AgentId, so callers can tell a missing state from a
		/// stored one.
		/// </summary>
		public static SyncState ReadOrDefault(SqlCeConnection connection, Guid agentId)
		{
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));

			// Seek needs IndexName set to the primary key index so the lookup is by AgentId.
			using (var command = new SqlCeCommand(TableName, connection) { CommandType = CommandType.TableDirect, IndexName = PkIndexName, Transaction = null })
			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
			{
				EnsureColumnIndices(resultSet);
				bool seekSuccess = resultSet.Seek(DbSeekOptions.FirstEqual, agentId);
				if (!seekSuccess)
					return null;
				// Seek only positions the cursor; Read loads that row so its values can be
				// fetched.
				resultSet.Read();
				return Read(resultSet);
			}
		}

		public static void Insert(SyncState syncState, SqlCeResultSet resultSet)
		{
			if (syncState == null)
				throw new ArgumentNullException(nameof(syncState));
			if (resultSet == null)
				throw new ArgumentNullException(nameof(resultSet));

			// Insert does not call EnsureColumnIndices, so the ordinals must already be cached.
			var record = resultSet.CreateRecord();
			record.SetGuid(ColumnIndices.AgentId, syncState.AgentId);
			record.SetGuid(ColumnIndices.DatabaseId, syncState.DatabaseId);
			record.SetInt32(ColumnIndices.MaxRevision, syncState.MaxRevision);
			record.SetInt32(ColumnIndices.SyncRevision, syncState.SyncRevision);

			resultSet.InsertChecked(record);
		}

		/// <summary>
		/// AgentId is the seek key and is not rewritten; only the three other columns change.
		/// </summary>
		public static void Update(SyncState syncState, SqlCeResultSet record)
		{
			if (syncState == null)
				throw new ArgumentNullException(nameof(syncState));
			if (record == null)
				throw new ArgumentNullException(nameof(record));

			record.Read();
			record.SetGuid(ColumnIndices.DatabaseId, syncState.DatabaseId);
			record.SetInt32(ColumnIndices.MaxRevision, syncState.MaxRevision);
			record.SetInt32(ColumnIndices.SyncRevision, syncState.SyncRevision);

			record.UpdateChecked();
		}

		/// <summary>
		/// Wraps one state in an array so the single and batch paths share the same seek logic.
		/// </summary>
		public static void UpdateOrInsert(SyncState syncState, SqlCeTransaction transaction)
		{
			if (syncState == null)
				throw new ArgumentNullException(nameof(syncState));
			UpdateOrInsert(new[] { syncState }, transaction);
		}

		public static void UpdateOrInsert(IReadOnlyCollection<SyncState> syncStates, SqlCeTransaction transaction)
		{
			UpdateOrInsertAndDelete(syncStates, Array.Empty<Guid>(), transaction);
		}

		/// <summary>
		/// onUpdate runs only for states that replaced an existing row, never for newly inserted
		/// ones; empty collections still open the table but change nothing.
		/// </summary>
		public static void UpdateOrInsertAndDelete(IReadOnlyCollection<SyncState> syncStates, IReadOnlyCollection<Guid> idsToDelete, SqlCeTransaction transaction, Action<SyncState> onUpdate = null)
		{
			if (syncStates == null)
				throw new ArgumentNullException(nameof(syncStates));
			if (idsToDelete == null)
				throw new ArgumentNullException(nameof(idsToDelete));
			if (transaction == null)
				throw new ArgumentNullException(nameof(transaction));

			// The command joins the caller's transaction, so nothing is final until that
			// transaction commits.
			using (var command = new SqlCeCommand(TableName, (SqlCeConnection)transaction.Connection, transaction) { CommandType = CommandType.TableDirect, IndexName = PkIndexName })
			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
			{
				EnsureColumnIndices(resultSet);
				foreach (var syncState in syncStates)
				{
					// Chooses per state: a matching AgentId is updated in place, any other is
					// inserted.
					bool seekSuccess = resultSet.Seek(DbSeekOptions.FirstEqual, syncState.AgentId);
					if (seekSuccess)
					{
						Update(syncState, resultSet);
						if (onUpdate != null)
							onUpdate(syncState);
					}
					else
					{
						Insert(syncState, resultSet);
					}
				}

				// Deletes run after every upsert, so an id present in both lists ends up deleted;
				// ids with no row are skipped silently.
				foreach (var agentId in idsToDelete)
				{
					var found = resultSet.Seek(DbSeekOptions.FirstEqual, agentId);
					if (found)
					{
						// The row must be read before Delete can remove it.
						resultSet.Read();
						resultSet.Delete();
					}
				}
			}
		}
		
		/// <summary>
		/// Resolves each column by name once, so the helpers stay independent of column order.
		/// </summary>
		internal class ColumnIndicesContainer
		{	
			public readonly int AgentId;
			public readonly int DatabaseId;
			public readonly int MaxRevision;
			public readonly int SyncRevision;

			public ColumnIndicesContainer(IDataRecord resultSet)
			{
				AgentId = resultSet.GetOrdinal("AgentId");
				DatabaseId = resultSet.GetOrdinal("DatabaseId");
				MaxRevision = resultSet.GetOrdinal("MaxRevision");
				SyncRevision = resultSet.GetOrdinal("SyncRevision");
			}
		}
	}
}
