/*
 * Maps rows of the Versions table, keyed by an integer Version column, to DatabaseVersion objects
 * and writes them back. Column ordinals come from the first reader opened and are cached
 * statically, so Read depends on a prior query having called EnsureColumnIndices. Writes reuse one
 * command. UpdateOrInsertAndDelete probes each item with an UPDATE and inserts it when the update
 * does not affect exactly one row. It then deletes the listed versions, all in the caller's
 * transaction. The UpdateOrInsert overloads call it with no versions to delete.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Sync.DataManager;
namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	internal static class DatabaseVersionHelpers
	{
		public const string TableName = "Versions";
		public const string PkIndexName = "PK_Versions";

		/// <summary>
		/// Filled once from the first reader. There is no reset, so the column positions seen first
		/// are used from then on.
		/// </summary>
		private static ColumnIndicesContainer columnIndices = null;
		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				if (columnIndices == null)
					throw new InvalidOperationException("Column indices for DatabaseVersion haven't been initialized yet.");
				return columnIndices;
			}
		}

		/// <summary>
		/// Later calls return without looking at their record.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord record)
		{
			if (columnIndices != null)
				return;
			columnIndices = new ColumnIndicesContainer(record);
		}

		public static DatabaseVersion Read(IDataRecord record)
		{
			if (record == null)
				throw new ArgumentNullException("record");
			// Version is read as an Int32 with no DBNull check. ColumnIndices throws if it has not
			// been initialised.
			return new DatabaseVersion
			{
				Version = record.GetInt32(ColumnIndices.Version)
			};
		}

		public static IReadOnlyList<DatabaseVersion> ReadAll(IDbConnection connection)
		{
			if (connection == null)
				throw new ArgumentNullException("connection");
			using (var command = connection.CreateCommand())
			{
				return ReadAll(command);
			}
		}

		public static IReadOnlyList<DatabaseVersion> ReadAll(IDbCommand command)
		{
			if (command == null)
				throw new ArgumentNullException("command");
			// The SELECT is detached from any transaction the command was carrying.
			command.Transaction = null;
			command.CommandText = $"SELECT * FROM [{TableName}]";
			var result = new List<DatabaseVersion>();
			using (var reader = command.ExecuteReader())
			{
				EnsureColumnIndices(reader);
				while (reader.Read())
					result.Add(Read(reader));
			}
			return result;
		}

		/// <summary>
		/// Uses a fresh command, so no parameter clearing is needed. It returns the first row
		/// matching the version, or null.
		/// </summary>
		public static DatabaseVersion ReadOrDefault(IDbConnection connection, int version)
		{
			if (connection == null)
				throw new ArgumentNullException("connection");
			using (var command = connection.CreateCommand())
			{
				command.CommandText = $"SELECT * FROM [{TableName}] WHERE [Version]=@Version";
				command.AddParameter("Version", version);
				command.Transaction = null;
				using (var reader = command.ExecuteReader())
				{
					EnsureColumnIndices(reader);
					if (reader.Read())
						return Read(reader);
					return null;
				}
			}
		}

		/// <summary>
		/// Unlike the other IDbCommand overloads of ReadOrDefault in these helpers, this one also
		/// sets the command's Transaction to null before reading.
		/// </summary>
		public static DatabaseVersion ReadOrDefault(IDbCommand command, int version)
		{
			if (command == null)
				throw new ArgumentNullException("command");
			command.CommandText = $"SELECT * FROM [{TableName}] WHERE [Version]=@Version";
			command.Parameters.Clear();
			command.AddParameter("Version", version);
			command.Transaction = null;
			using (var reader = command.ExecuteReader())
			{
				EnsureColumnIndices(reader);
				if (reader.Read())
					return Read(reader);
				return null;
			}
		}

		public static int Insert(DatabaseVersion databaseVersion, IDbCommand command)
		{
			if (databaseVersion == null)
				throw new ArgumentNullException("databaseVersion");
			if (command == null)
				throw new ArgumentNullException("command");
			// Version is both the key and the only column written.
			command.CommandText = $"INSERT INTO [{TableName}] " +
				"([Version]) VALUES " +
				"(@Version)";
			command.Parameters.Clear();
			command.AddParameter("Version", databaseVersion.Version);
			return command.ExecuteNonQueryChecked();
		}

		public static int Update(DatabaseVersion databaseVersion, IDbCommand command)
		{
			if (databaseVersion == null)
				throw new ArgumentNullException("databaseVersion");
			if (command == null)
				throw new ArgumentNullException("command");
			// Setting Version to itself changes nothing. The count only tells whether that version
			// exists: version 5 stored gives 1, version 6 missing gives 0. UpdateOrInsertAndDelete
			// uses this count to decide on an insert.
			command.CommandText = $"UPDATE [{TableName}] SET " +
				"[Version]=@Version WHERE [Version]=@Version";
			command.Parameters.Clear();
			command.AddParameter("Version", databaseVersion.Version);
			return command.ExecuteNonQueryChecked();
		}

		public static void UpdateOrInsert(DatabaseVersion databaseVersion, IDbTransaction transaction)
		{
			if (databaseVersion == null)
				throw new ArgumentNullException("databaseVersion");
			// The single item is wrapped in an array and goes through the batch path.
			UpdateOrInsert(new[] { databaseVersion }, transaction);
		}

		public static void UpdateOrInsert(IReadOnlyCollection<DatabaseVersion> databaseVersions, IDbTransaction transaction)
		{
			// An empty int array means nothing is deleted.
			UpdateOrInsertAndDelete(databaseVersions, new int[0], transaction);
		}

		/// <summary>
		/// idsToDelete holds version numbers. For example, versions {5, 6} with only 5 stored: 5
		/// triggers onUpdate, 6 is inserted, then each listed version is deleted. Inserted items
		/// never reach onUpdate.
		/// </summary>
		public static void UpdateOrInsertAndDelete(
			IReadOnlyCollection<DatabaseVersion> databaseVersions,
			IReadOnlyCollection<int> idsToDelete,
			IDbTransaction transaction,
			Action<DatabaseVersion> onUpdate = null)
		{
			if (databaseVersions == null)
				throw new ArgumentNullException("databaseVersions");
			if (idsToDelete == null)
				throw new ArgumentNullException("idsToDelete");
			if (transaction == null)
				throw new ArgumentNullException("transaction");
			// One command bound to the caller's transaction carries every statement. Each step
			// clears its parameters first.
			using (var command = transaction.Connection.CreateCommand())
			{
				command.Transaction = transaction;
				foreach (var item in databaseVersions)
				{
					// Any count other than 1 leads to Insert.
					if (DatabaseVersionHelpers.Update(item, command) == 1)
					{
						if (onUpdate != null)
							onUpdate(item);
					}
					else
					{
						DatabaseVersionHelpers.Insert(item, command);
					}
				}
				foreach (var id in idsToDelete)
				{
					// Deletes match on Version and run after all upserts, so a version in both
					// lists ends up removed.
					command.CommandText = $"DELETE FROM [{TableName}] WHERE [Version]=@Version";
					command.Parameters.Clear();
					command.AddParameter("Version", id);
					command.ExecuteNonQueryChecked();
				}
			}
		}

		/// <summary>
		/// Holds the ordinal of the Version column, looked up once by name.
		/// </summary>
		internal class ColumnIndicesContainer
		{
			public readonly int Version;

			public ColumnIndicesContainer(IDataRecord record)
			{
				Version = record.GetOrdinal("Version");
			}
		}
	}
}
