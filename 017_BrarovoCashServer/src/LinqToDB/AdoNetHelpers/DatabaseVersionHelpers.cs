/*
 * Stores DatabaseVersion values in the Versions table, where the integer Version column is both
 * the data and the key. Column ordinals come from a static cache filled by the first reader given
 * to EnsureColumnIndices, and each read path fills it before calling Read. UpdateOrInsertAndDelete
 * runs on one command enlisted in the caller's transaction. Each version is first probed by Update
 * and inserted when that did not affect exactly one row, and the listed version numbers are
 * deleted last.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Sync.DataManager;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers {
	internal static class DatabaseVersionHelpers {
		#region Static members

		internal const string TableName = "Versions";
		internal const string PkIndexName = "PK_Versions";

		/// <summary>
		/// Filled once and reused by every later read, so readers must keep Version at the same
		/// ordinal.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;

		private static ColumnIndicesContainer ColumnIndices {
			get { return columnIndices ?? throw new InvalidOperationException("Column indices for DatabaseVersion haven't been initialized yet."); }
		}

		#endregion

		internal static void EnsureColumnIndices(IDataRecord record) {
			if (columnIndices == null) columnIndices = new ColumnIndicesContainer(record);
		}

		internal static DatabaseVersion Read(IDataRecord record)
		{
			if (record == null) throw new ArgumentNullException(nameof(record));
			return new DatabaseVersion
			{
				Version = record.GetInt32(ColumnIndices.Version),
			};
		}

		internal static IReadOnlyList<DatabaseVersion> ReadAll(IDbConnection connection)
		{
			if (connection == null) throw new ArgumentNullException(nameof(connection));
			using (var command = connection.CreateCommand())
			{
				return ReadAll(command);
			}
		}

		internal static IReadOnlyList<DatabaseVersion> ReadAll(IDbCommand command)
		{
			if (command == null) throw new ArgumentNullException(nameof(command));
			command.Transaction = null;
			command.CommandText = "SELECT * FROM [" + TableName + "]";
			var result = new List<DatabaseVersion>();
			using (var record = command.ExecuteReader())
			{
				EnsureColumnIndices(record);
				while (record.Read())
				{
					result.Add(Read(record));
				}
				return result;
			}
		}

		/// <summary>
		/// Looks rows up by version number rather than by a Guid. It returns null when no row has
		/// that number, and only the first matching row is read.
		/// </summary>
		internal static DatabaseVersion ReadOrDefault(IDbConnection connection, int version)
		{
			if (connection == null) throw new ArgumentNullException(nameof(connection));
			using (var command = connection.CreateCommand())
            {
				command.CommandText = "SELECT * FROM [" + TableName + "] WHERE [Version]=@Version";
				command.AddParameter("Version", version);
				command.Transaction = null;
				using (var record = command.ExecuteReader()) {
					EnsureColumnIndices(record);
					return record.Read() ? Read(record) : null;
				}
			}
		}

		/// <summary>
		/// The caller's command may still carry parameters from earlier use, hence the Clear before
		/// Version is added.
		/// </summary>
		internal static DatabaseVersion ReadOrDefault(IDbCommand command, int version)
		{
			if (command == null) throw new ArgumentNullException(nameof(command));
			command.CommandText = "SELECT * FROM [" + TableName + "] WHERE [Version]=@Version";
			command.Parameters.Clear();
			command.AddParameter("Version", version);
			command.Transaction = null;
			using (var record = command.ExecuteReader())
			{
				EnsureColumnIndices(record);
				return record.Read() ? Read(record) : null;
			}
		}

		internal static int Insert(DatabaseVersion databaseVersion, IDbCommand command)
		{
			if (databaseVersion == null) throw new ArgumentNullException(nameof(databaseVersion));
			if (command == null) throw new ArgumentNullException(nameof(command));
			command.CommandText =
				"INSERT INTO [" + TableName + "] " +
				"([Version]) " +
				"VALUES " +
				"(@Version)";
			command.Parameters.Clear();
			command.AddParameter("Version", databaseVersion.Version);
			return command.ExecuteNonQueryChecked();
		}

		internal static int Update(DatabaseVersion databaseVersion, IDbCommand command)
		{
			if (databaseVersion == null) throw new ArgumentNullException(nameof(databaseVersion));
			if (command == null) throw new ArgumentNullException(nameof(command));
			// The SET writes the same value the WHERE matches, so no data changes, and the
			// affected row count shows whether the version exists. For version 5 with a stored row
			// the result is 1; without one it is 0.
			command.CommandText =
				"UPDATE [" + TableName + "] SET " +
				"[Version]=@Version " +
				"WHERE " +
				 "[Version]=@Version";
			command.Parameters.Clear();
			command.AddParameter("Version", databaseVersion.Version);
			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// The single item is wrapped in a one-element array so it takes the same path as a batch.
		/// </summary>
		internal static void UpdateOrInsert(DatabaseVersion databaseVersion, IDbTransaction transaction) {
			if (databaseVersion == null) throw new ArgumentNullException("databaseVersion");
			UpdateOrInsert(new[] {databaseVersion}, transaction);
		}

		internal static void UpdateOrInsert(IReadOnlyCollection<DatabaseVersion> databaseVersions, IDbTransaction transaction) {
			// An empty delete list is passed, so only upserts run and nothing is deleted.
			UpdateOrInsertAndDelete(databaseVersions, Array.Empty<int>(), transaction);
		}

		/// <summary>
		/// idsToDelete holds version numbers rather than Guids, matching the Version key. The
		/// transaction is used here but not committed.
		/// </summary>
		internal static void UpdateOrInsertAndDelete(IReadOnlyCollection<DatabaseVersion> databaseVersions, IReadOnlyCollection<int> idsToDelete, IDbTransaction transaction, Action<DatabaseVersion> onUpdate = null) {
			if (databaseVersions == null) throw new ArgumentNullException(nameof(databaseVersions));
			if (idsToDelete == null) throw new ArgumentNullException(nameof(idsToDelete));
			if (transaction == null) throw new ArgumentNullException("transaction");
			using (var command = transaction.Connection.CreateCommand()) {
				command.Transaction = transaction;
				foreach (var databaseVersion in databaseVersions) {
					// Any count other than 1, including 0 for a new version, falls through to
					// Insert.
					if (Update(databaseVersion, command) == 1)
					{
						onUpdate?.Invoke(databaseVersion);
					} else
					{
						Insert(databaseVersion, command);
					}
				}
				// Deletions follow all upserts, so a version that appears in both lists is removed
				// at the end.
				foreach (var idToDelete in idsToDelete)
                {
					command.CommandText = "DELETE FROM [" + TableName + "] WHERE [Version]=@Version";
					command.Parameters.Clear();
					command.AddParameter("Version", idToDelete);
					command.ExecuteNonQueryChecked();
				}
			}
		}

		internal sealed class ColumnIndicesContainer
		{
			/// <summary>
			/// GetOrdinal throws if the reader lacks a Version column.
			/// </summary>
			public ColumnIndicesContainer(IDataRecord record)
			{
				Version = record.GetOrdinal("Version");
			}

			internal readonly int Version;
		}
	}
}
