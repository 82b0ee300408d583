/*
 * Reads and writes rows of the DBVersion table as DBAndAppVersion objects, each keyed by a Guid Id
 * with an optional AppVersion string. Column ordinals are cached statically from the first reader
 * passed to EnsureColumnIndices, and every read path fills that cache before calling Read. Writes
 * go through UpdateOrInsertAndDelete, which does all its work on one command bound to the caller's
 * transaction. Each item is updated first and inserted when the update did not touch exactly one
 * row, and the listed Ids are deleted afterwards. DBVersionHelpers names the same table, so both
 * helpers read and write the same rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers {
	internal static class DBAndAppVersionHelpers {
		#region Static members

		internal const string TableName = "DBVersion";
		internal const string PkIndexName = "PK_DBVersion";

		/// <summary>
		/// Filled by the first reader and never reset, so each later reader must place Id and
		/// AppVersion at the same ordinals.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;

		private static ColumnIndicesContainer ColumnIndices {
			get { return columnIndices ?? throw new InvalidOperationException("Column indices for DBAndAppVersion haven't been initialized yet."); }
		}

		#endregion

		internal static void EnsureColumnIndices(IDataRecord record) {
			if (columnIndices == null) columnIndices = new ColumnIndicesContainer(record);
		}

		internal static DBAndAppVersion Read(IDataRecord record)
		{
			if (record == null) throw new ArgumentNullException("record");
			// Id is read without a NULL check, so a NULL Id makes GetGuid throw; a NULL AppVersion
			// becomes null.
			return new DBAndAppVersion {
				Id = record.GetGuid(ColumnIndices.Id),
				AppVersion = record.IsDBNull(ColumnIndices.AppVersion) ? null : record.GetString(ColumnIndices.AppVersion),
			};
		}

		internal static IReadOnlyList<DBAndAppVersion> ReadAll(IDbConnection connection)
		{
			if (connection == null) throw new ArgumentNullException("connection");
			using (var command = connection.CreateCommand())
			{
				return ReadAll(command);
			}
		}

		internal static IReadOnlyList<DBAndAppVersion> ReadAll(IDbCommand command)
		{
			if (command == null) throw new ArgumentNullException("command");
			command.Transaction = null;
			command.CommandText = "SELECT * FROM [" + TableName + "]";
			var result = new List<DBAndAppVersion>();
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
		/// This overload builds its own command, so there are no old parameters to clear. It
		/// returns null when no row matches, and only the first row is read if several do.
		/// </summary>
		internal static DBAndAppVersion ReadOrDefault(IDbConnection connection, Guid id)
		{
			if (connection == null) throw new ArgumentNullException("connection");
			using (var command = connection.CreateCommand())
            {
				command.CommandText = "SELECT * FROM [" + TableName + "] WHERE [Id]=@Id";
				command.AddParameter("Id", id);
				command.Transaction = null;
				using (var record = command.ExecuteReader()) {
					EnsureColumnIndices(record);
					return record.Read() ? Read(record) : null;
				}
			}
		}

		/// <summary>
		/// This overload reuses the caller's command, so existing parameters are cleared before Id
		/// is added.
		/// </summary>
		internal static DBAndAppVersion ReadOrDefault(IDbCommand command, Guid id)
		{
			if (command == null) throw new ArgumentNullException("command");
			command.CommandText = "SELECT * FROM [" + TableName + "] WHERE [Id]=@Id";
			command.Parameters.Clear();
			command.AddParameter("Id", id);
			command.Transaction = null;
			using (var record = command.ExecuteReader())
			{
				EnsureColumnIndices(record);
				return record.Read() ? Read(record) : null;
			}
		}

		internal static int Insert(DBAndAppVersion dBAndAppVersion, IDbCommand command)
		{
			if (dBAndAppVersion == null) throw new ArgumentNullException("dBAndAppVersion");
			if (command == null) throw new ArgumentNullException("command");
			command.CommandText =
				"INSERT INTO [" + TableName + "] " +
				"([Id], [AppVersion]) " +
				"VALUES " +
				"(@Id, @AppVersion)";
			command.Parameters.Clear();
			command.AddParameter("Id", dBAndAppVersion.Id);
			command.AddParameter("AppVersion", (object)dBAndAppVersion.AppVersion ?? DBNull.Value);
			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// The affected row count is returned, and UpdateOrInsertAndDelete uses it to tell an
		/// existing row (1) from a missing one (0).
		/// </summary>
		internal static int Update(DBAndAppVersion dBAndAppVersion, IDbCommand command)
		{
			if (dBAndAppVersion == null) throw new ArgumentNullException("dBAndAppVersion");
			if (command == null) throw new ArgumentNullException("command");
			command.CommandText =
				"UPDATE [" + TableName + "] SET " +
				"[AppVersion]=@AppVersion " +
				"WHERE " +
				 "[Id]=@Id";
			command.Parameters.Clear();
			command.AddParameter("Id", dBAndAppVersion.Id);
			command.AddParameter("AppVersion", (object)dBAndAppVersion.AppVersion ?? DBNull.Value);
			return command.ExecuteNonQueryChecked();
		}

		internal static void UpdateOrInsert(DBAndAppVersion dBAndAppVersion, IDbTransaction transaction) {
			if (dBAndAppVersion == null) throw new ArgumentNullException("dBAndAppVersion");
			UpdateOrInsert(new[] {dBAndAppVersion}, transaction);
		}

		internal static void UpdateOrInsert(IReadOnlyCollection<DBAndAppVersion> dBAndAppVersions, IDbTransaction transaction) {
			UpdateOrInsertAndDelete(dBAndAppVersions, Array.Empty<Guid>(), transaction);
		}

		/// <summary>
		/// Runs inside the caller's transaction and neither commits nor rolls it back. With two
		/// items, where the first Id is stored and the second is not, the first Update returns 1
		/// and onUpdate is called, while the second returns 0 and falls through to Insert. Any
		/// count other than 1 leads to an Insert.
		/// </summary>
		internal static void UpdateOrInsertAndDelete(IReadOnlyCollection<DBAndAppVersion> dBAndAppVersions, IReadOnlyCollection<Guid> idsToDelete, IDbTransaction transaction, Action<DBAndAppVersion> onUpdate = null) {
			if (dBAndAppVersions == null) throw new ArgumentNullException("dBAndAppVersions");
			if (idsToDelete == null) throw new ArgumentNullException("idsToDelete");
			if (transaction == null) throw new ArgumentNullException("transaction");
			// One command serves every statement, so each step sets its own text and clears
			// earlier parameters before it runs.
			using (var command = transaction.Connection.CreateCommand()) {
				command.Transaction = transaction;
				foreach (var dBAndAppVersion in dBAndAppVersions) {
					if (Update(dBAndAppVersion, command) == 1)
					{
						onUpdate?.Invoke(dBAndAppVersion);
					} else
					{
						Insert(dBAndAppVersion, command);
					}
				}
				// Deletes run only after all updates and inserts, so an Id that is both upserted
				// and listed for deletion is gone at the end.
				foreach (var idToDelete in idsToDelete)
                {
					command.CommandText = "DELETE FROM [" + TableName + "] WHERE [Id]=@Id";
					command.Parameters.Clear();
					command.AddParameter("Id", idToDelete);
					command.ExecuteNonQueryChecked();
				}
			}
		}

		internal sealed class ColumnIndicesContainer
		{
			/// <summary>
			/// GetOrdinal throws if Id or AppVersion is absent from the reader.
			/// </summary>
			public ColumnIndicesContainer(IDataRecord record)
			{
				Id = record.GetOrdinal("Id");
				AppVersion = record.GetOrdinal("AppVersion");
			}

			internal readonly int Id;

			internal readonly int AppVersion;
		}
	}
}
