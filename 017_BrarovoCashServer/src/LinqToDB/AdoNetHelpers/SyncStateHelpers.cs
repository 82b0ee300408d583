/*
 * Reads and writes rows of the SyncStates table, keyed on AgentId, with plain ADO.NET commands.
 * Reads fill a static cache of column ordinals through EnsureColumnIndices before Read uses it.
 * Single-row lookups return null when no row matches. UpdateOrInsertAndDelete runs inside a
 * caller's transaction. For each state it tries an UPDATE and falls back to an INSERT when the
 * update does not return 1. It then deletes rows by AgentId, all through one command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data.Entities.Common;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	internal static class SyncStateHelpers
	{
		internal const string TableName = "SyncStates";
		internal const string PkIndexName = "PK_SyncStates";

		/// <summary>
		/// Filled once by EnsureColumnIndices from the first record seen and shared by every later
		/// read in the process.
		/// </summary>
		private static SyncStateHelpers.ColumnIndicesContainer columnIndices;

		private static SyncStateHelpers.ColumnIndicesContainer ColumnIndices =>
			SyncStateHelpers.columnIndices ??
			throw new InvalidOperationException("Column indices for SyncState haven't been initialized yet.");

		internal static void EnsureColumnIndices(IDataRecord record)
		{
			if (SyncStateHelpers.columnIndices != null)
			{
				return;
			}
			SyncStateHelpers.columnIndices = new SyncStateHelpers.ColumnIndicesContainer(record);
		}

		/// <summary>
		/// Builds a SyncState from the current row; all four columns are read without NULL checks,
		/// and EnsureColumnIndices must have run first.
		/// </summary>
		internal static SyncState Read(IDataRecord record) => record != null
			? new SyncState
			{
				AgentId = record.GetGuid(SyncStateHelpers.ColumnIndices.AgentId),
				DatabaseId = record.GetGuid(SyncStateHelpers.ColumnIndices.DatabaseId),
				MaxRevision = record.GetInt32(SyncStateHelpers.ColumnIndices.MaxRevision),
				SyncRevision = record.GetInt32(SyncStateHelpers.ColumnIndices.SyncRevision)
			}
			: throw new ArgumentNullException(nameof(record));

		internal static IReadOnlyList<SyncState> ReadAll(IDbConnection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException(nameof(connection));
			}
			IDbCommand command = connection.CreateCommand();
			try
			{
				return SyncStateHelpers.ReadAll(command);
			}
			finally
			{
				if (command != null)
				{
					command.Dispose();
				}
			}
		}

		/// <summary>
		/// Clears the command's transaction and text before the select, so a reused command is safe
		/// to pass in; an empty table yields an empty list.
		/// </summary>
		internal static IReadOnlyList<SyncState> ReadAll(IDbCommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}
			command.Transaction = null;
			command.CommandText = "SELECT * FROM [SyncStates]";
			List<SyncState> list = new List<SyncState>();
			IDataReader dataReader = command.ExecuteReader();
			try
			{
				IDataRecord record = dataReader;
				SyncStateHelpers.EnsureColumnIndices(record);
				while (dataReader.Read())
				{
					list.Add(SyncStateHelpers.Read(dataReader));
				}
				return list;
			}
			finally
			{
				if (dataReader != null)
				{
					dataReader.Dispose();
				}
			}
		}

		/// <summary>
		/// Uses a fresh command, so no parameters need clearing. It returns null when no row
		/// matches and otherwise only the first row.
		/// </summary>
		internal static SyncState ReadOrDefault(IDbConnection connection, Guid agentId)
		{
			if (connection == null)
			{
				throw new ArgumentNullException(nameof(connection));
			}
			IDbCommand command = connection.CreateCommand();
			try
			{
				command.CommandText = "SELECT * FROM [SyncStates] WHERE [AgentId]=@AgentId";
				command.AddParameter("AgentId", agentId);
				command.Transaction = null;
				IDataReader dataReader = command.ExecuteReader();
				try
				{
				    // The cache is filled before Read, so it is set even when no row matches.
				    SyncStateHelpers.EnsureColumnIndices(dataReader);
					return !dataReader.Read() ? null : SyncStateHelpers.Read(dataReader);
				}
				finally
				{
					if (dataReader != null)
					{
						dataReader.Dispose();
					}
				}
			}
			finally
			{
				if (command != null)
				{
					command.Dispose();
				}
			}
		}

		internal static SyncState ReadOrDefault(IDbCommand command, Guid agentId)
		{
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}
			command.CommandText = "SELECT * FROM [SyncStates] WHERE [AgentId]=@AgentId";
			// The caller's command may still hold parameters from an earlier statement, so they
			// are cleared before AgentId is added.
			command.Parameters.Clear();
			command.AddParameter("AgentId", agentId);
			command.Transaction = null;
			IDataReader dataReader = command.ExecuteReader();
			try
			{
				SyncStateHelpers.EnsureColumnIndices(dataReader);
				return !dataReader.Read() ? null : SyncStateHelpers.Read(dataReader);
			}
			finally
			{
				if (dataReader != null)
				{
					dataReader.Dispose();
				}
			}
		}

		/// <summary>
		/// Resets the text and parameters on each call, so the same command can switch between
		/// Update and Insert.
		/// </summary>
		internal static int Insert(SyncState syncState, IDbCommand command)
		{
			if (syncState == null)
			{
				throw new ArgumentNullException(nameof(syncState));
			}
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}
			command.CommandText =
				"INSERT INTO [SyncStates] ([AgentId], [DatabaseId], [MaxRevision], [SyncRevision]) VALUES (@AgentId, @DatabaseId, @MaxRevision, @SyncRevision)";
			command.Parameters.Clear();
			command.AddParameter("AgentId", syncState.AgentId);
			command.AddParameter("DatabaseId", syncState.DatabaseId);
			command.AddParameter("MaxRevision", syncState.MaxRevision);
			command.AddParameter("SyncRevision", syncState.SyncRevision);
			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Overwrites DatabaseId, MaxRevision and SyncRevision of the row with this AgentId;
		/// UpdateOrInsertAndDelete treats a return value of 1 as "row existed".
		/// </summary>
		internal static int Update(SyncState syncState, IDbCommand command)
		{
			if (syncState == null)
			{
				throw new ArgumentNullException(nameof(syncState));
			}
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}
			command.CommandText =
				"UPDATE [SyncStates] SET [DatabaseId]=@DatabaseId, [MaxRevision]=@MaxRevision, [SyncRevision]=@SyncRevision WHERE [AgentId]=@AgentId";
			command.Parameters.Clear();
			command.AddParameter("AgentId", syncState.AgentId);
			command.AddParameter("DatabaseId", syncState.DatabaseId);
			command.AddParameter("MaxRevision", syncState.MaxRevision);
			command.AddParameter("SyncRevision", syncState.SyncRevision);
			return command.ExecuteNonQueryChecked();
		}

		internal static void UpdateOrInsert(SyncState syncState, IDbTransaction transaction)
		{
			if (syncState == null)
			{
				throw new ArgumentNullException(nameof(syncState));
			}
			// Wraps the single state in an array and goes through the batch path with no
			// deletions.
			SyncStateHelpers.UpdateOrInsert(new[]
			{
				syncState
			}, transaction);
		}

		internal static void UpdateOrInsert(IReadOnlyCollection<SyncState> syncStates, IDbTransaction transaction) =>
			SyncStateHelpers.UpdateOrInsertAndDelete(syncStates, Array.Empty<Guid>(), transaction);

		/// <summary>
		/// Every statement runs on one command bound to the given transaction; committing or
		/// rolling back is left to the caller. onUpdate fires only for states that matched an
		/// existing row, not for inserted ones.
		/// </summary>
		internal static void UpdateOrInsertAndDelete(
			IReadOnlyCollection<SyncState> syncStates,
			IReadOnlyCollection<Guid> idsToDelete,
			IDbTransaction transaction,
			Action<SyncState> onUpdate = null)
		{
			if (syncStates == null)
			{
				throw new ArgumentNullException(nameof(syncStates));
			}
			if (idsToDelete == null)
			{
				throw new ArgumentNullException(nameof(idsToDelete));
			}
			if (transaction == null)
			{
				throw new ArgumentNullException(nameof(transaction));
			}
			IDbCommand command = transaction.Connection.CreateCommand();
			try
			{
				command.Transaction = transaction;
				foreach (SyncState syncState in syncStates)
				{
					// Example: for states A (already stored) and B (new), Update(A) returns 1 and
					// onUpdate(A) runs, while Update(B) returns a different value, so B is
					// inserted.
					if (SyncStateHelpers.Update(syncState, command) == 1)
					{
						onUpdate?.Invoke(syncState);
					}
					else
					{
						SyncStateHelpers.Insert(syncState, command);
					}
				}
				// Deletes run after all upserts, so an AgentId that is both in syncStates and in
				// idsToDelete ends up deleted.
				foreach (Guid id in idsToDelete)
				{
					command.CommandText = "DELETE FROM [SyncStates] WHERE [AgentId]=@AgentId";
					command.Parameters.Clear();
					command.AddParameter("AgentId", id);
					command.ExecuteNonQueryChecked();
				}
			}
			finally
			{
				if (command != null)
				{
					command.Dispose();
				}
			}
		}

		/// <summary>
		/// Holds the four column ordinals, resolved by name.
		/// </summary>
		internal sealed class ColumnIndicesContainer
		{
			internal readonly int AgentId;
			internal readonly int DatabaseId;
			internal readonly int MaxRevision;
			internal readonly int SyncRevision;

			public ColumnIndicesContainer(IDataRecord record)
			{
				this.AgentId = record.GetOrdinal(nameof(AgentId));
				this.DatabaseId = record.GetOrdinal(nameof(DatabaseId));
				this.MaxRevision = record.GetOrdinal(nameof(MaxRevision));
				this.SyncRevision = record.GetOrdinal(nameof(SyncRevision));
			}
		}
	}
}
