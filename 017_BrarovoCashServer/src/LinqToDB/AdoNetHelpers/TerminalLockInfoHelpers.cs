/*
 * Reads and writes the TerminalLocks table, whose rows carry only an EntityId, with plain ADO.NET
 * commands. Reads fill a static cache of the column ordinal through EnsureColumnIndices before
 * Read uses it. Single lookups return null when no lock row exists. UpdateOrInsertAndDelete uses
 * an UPDATE as an existence probe and inserts when it does not return 1. It then removes the given
 * ids, all within the caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Sync.DataManager;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	internal static class TerminalLockInfoHelpers
	{
		internal const string TableName = "TerminalLocks";
		internal const string PkIndexName = "PK_TerminalLocks";

		/// <summary>
		/// Filled once by EnsureColumnIndices from the first record seen and reused for every later
		/// read.
		/// </summary>
		private static TerminalLockInfoHelpers.ColumnIndicesContainer columnIndices;

		private static TerminalLockInfoHelpers.ColumnIndicesContainer ColumnIndices =>
			TerminalLockInfoHelpers.columnIndices ??
			throw new InvalidOperationException("Column indices for TerminalLockInfo haven't been initialized yet.");

		internal static void EnsureColumnIndices(IDataRecord record)
		{
			if (TerminalLockInfoHelpers.columnIndices != null)
			{
				return;
			}
			TerminalLockInfoHelpers.columnIndices = new TerminalLockInfoHelpers.ColumnIndicesContainer(record);
		}

		/// <summary>
		/// Builds a TerminalLockInfo holding only the current row's EntityId; EnsureColumnIndices
		/// must have run first.
		/// </summary>
		internal static TerminalLockInfo Read(IDataRecord record) => record != null
			? new TerminalLockInfo
			{
				EntityId = record.GetGuid(TerminalLockInfoHelpers.ColumnIndices.EntityId)
			}
			: throw new ArgumentNullException(nameof(record));

		internal static IReadOnlyList<TerminalLockInfo> ReadAll(IDbConnection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException(nameof(connection));
			}
			IDbCommand command = connection.CreateCommand();
			try
			{
				return TerminalLockInfoHelpers.ReadAll(command);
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
		/// Clears the transaction and text of the passed command before the select; an empty table
		/// yields an empty list.
		/// </summary>
		internal static IReadOnlyList<TerminalLockInfo> ReadAll(IDbCommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}
			command.Transaction = null;
			command.CommandText = "SELECT * FROM [TerminalLocks]";
			List<TerminalLockInfo> list = new List<TerminalLockInfo>();
			IDataReader dataReader = command.ExecuteReader();
			try
			{
				IDataRecord record = dataReader;
				TerminalLockInfoHelpers.EnsureColumnIndices(record);
				while (dataReader.Read())
				{
					list.Add(TerminalLockInfoHelpers.Read(dataReader));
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
		/// Creates and disposes its own command. It returns null when no row has this EntityId and
		/// otherwise the first row.
		/// </summary>
		internal static TerminalLockInfo ReadOrDefault(IDbConnection connection, Guid entityId)
		{
			if (connection == null)
			{
				throw new ArgumentNullException(nameof(connection));
			}
			IDbCommand command = connection.CreateCommand();
			try
			{
				command.CommandText = "SELECT * FROM [TerminalLocks] WHERE [EntityId]=@EntityId";
				command.AddParameter("EntityId", entityId);
				command.Transaction = null;
				IDataReader dataReader = command.ExecuteReader();
				try
				{
				    // The cache is filled before Read, so it is set even when no row matches.
				    TerminalLockInfoHelpers.EnsureColumnIndices(dataReader);
					return !dataReader.Read() ? null : TerminalLockInfoHelpers.Read(dataReader);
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

		internal static TerminalLockInfo ReadOrDefault(IDbCommand command, Guid entityId)
		{
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}
			command.CommandText = "SELECT * FROM [TerminalLocks] WHERE [EntityId]=@EntityId";
			// The caller's command may still hold parameters from an earlier statement, so they
			// are cleared before EntityId is added.
			command.Parameters.Clear();
			command.AddParameter("EntityId", entityId);
			command.Transaction = null;
			IDataReader dataReader = command.ExecuteReader();
			try
			{
				TerminalLockInfoHelpers.EnsureColumnIndices(dataReader);
				return !dataReader.Read() ? null : TerminalLockInfoHelpers.Read(dataReader);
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
		/// Resets the text and parameters on each call so one command can alternate with Update.
		/// </summary>
		internal static int Insert(TerminalLockInfo terminalLockInfo, IDbCommand command)
		{
			if (terminalLockInfo == null)
			{
				throw new ArgumentNullException(nameof(terminalLockInfo));
			}
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}
			command.CommandText = "INSERT INTO [TerminalLocks] ([EntityId]) VALUES (@EntityId)";
			command.Parameters.Clear();
			command.AddParameter("EntityId", terminalLockInfo.EntityId);
			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Sets EntityId to the same value the WHERE clause matches, so no stored data changes; its
		/// returned result tells UpdateOrInsertAndDelete whether the row exists.
		/// </summary>
		internal static int Update(TerminalLockInfo terminalLockInfo, IDbCommand command)
		{
			if (terminalLockInfo == null)
			{
				throw new ArgumentNullException(nameof(terminalLockInfo));
			}
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}
			command.CommandText = "UPDATE [TerminalLocks] SET [EntityId]=@EntityId WHERE [EntityId]=@EntityId";
			command.Parameters.Clear();
			command.AddParameter("EntityId", terminalLockInfo.EntityId);
			return command.ExecuteNonQueryChecked();
		}

		internal static void UpdateOrInsert(TerminalLockInfo terminalLockInfo, IDbTransaction transaction)
		{
			if (terminalLockInfo == null)
			{
				throw new ArgumentNullException(nameof(terminalLockInfo));
			}
			// Wraps the single lock in an array and goes through the batch path with no deletions.
			TerminalLockInfoHelpers.UpdateOrInsert(new []
			{
				terminalLockInfo
			}, transaction);
		}

		internal static void UpdateOrInsert(
			IReadOnlyCollection<TerminalLockInfo> terminalLockInfos,
			IDbTransaction transaction) =>
			TerminalLockInfoHelpers.UpdateOrInsertAndDelete(terminalLockInfos, Array.Empty<Guid>(), transaction);

		/// <summary>
		/// One command bound to the caller's transaction carries every statement; the caller
		/// commits. onUpdate fires only for locks that already existed.
		/// </summary>
		internal static void UpdateOrInsertAndDelete(
			IReadOnlyCollection<TerminalLockInfo> terminalLockInfos,
			IReadOnlyCollection<Guid> idsToDelete,
			IDbTransaction transaction,
			Action<TerminalLockInfo> onUpdate = null)
		{
			if (terminalLockInfos == null)
			{
				throw new ArgumentNullException(nameof(terminalLockInfos));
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
				foreach (TerminalLockInfo terminalLockInfo in terminalLockInfos)
				{
					// Example: if lock X is already stored, Update(X) returns 1 and onUpdate(X)
					// runs; for a new lock Y the update returns something else and Y is inserted.
					if (TerminalLockInfoHelpers.Update(terminalLockInfo, command) == 1)
					{
						onUpdate?.Invoke(terminalLockInfo);
					}
					else
					{
						TerminalLockInfoHelpers.Insert(terminalLockInfo, command);
					}
				}
				// Deletes run after all upserts, so an id that appears in both collections is
				// removed in the end.
				foreach (Guid id in idsToDelete)
				{
					command.CommandText = "DELETE FROM [TerminalLocks] WHERE [EntityId]=@EntityId";
					command.Parameters.Clear();
					command.AddParameter("EntityId", id);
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

		internal sealed class ColumnIndicesContainer
		{
			internal readonly int EntityId;

			/// <summary>
			/// The single ordinal is resolved by column name from the record it is given.
			/// </summary>
			public ColumnIndicesContainer(IDataRecord record) => this.EntityId = record.GetOrdinal(nameof(EntityId));
		}
	}
}
