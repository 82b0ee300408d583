/*
 * Reads and writes rows of the DBVersion table as DBVersion objects that carry only a Guid Id. It
 * follows the same pattern as the other helpers here. A static cache of column ordinals is filled
 * from the first reader, and Read maps records once that cache exists. UpdateOrInsertAndDelete
 * runs upserts and then deletes on one command bound to the caller's transaction. Because Id is
 * the only column, Update changes no data and serves as an existence check.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers {
	internal static class DBVersionHelpers {
		#region Static members

		internal const string TableName = "DBVersion";
		internal const string PkIndexName = "PK_DBVersion";

		/// <summary>
		/// Cached from the first reader and never replaced. This cache is separate from the one in
		/// DBAndAppVersionHelpers, even though both read the same table.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;

		private static ColumnIndicesContainer ColumnIndices {
			get { return columnIndices ?? throw new InvalidOperationException("Column indices for DBVersion haven't been initialized yet."); }
		}

		#endregion

		internal static void EnsureColumnIndices(IDataRecord record) {
			if (columnIndices == null) columnIndices = new ColumnIndicesContainer(record);
		}

		internal static DBVersion Read(IDataRecord record)
		{
			if (record == null) throw new ArgumentNullException("record");
			// A NULL Id makes GetGuid throw.
			return new DBVersion {
				Id = record.GetGuid(ColumnIndices.Id),
			};
		}

		internal static IReadOnlyList<DBVersion> ReadAll(IDbConnection connection)
		{
			if (connection == null) throw new ArgumentNullException("connection");
			using (var command = connection.CreateCommand())
			{
				return ReadAll(command);
			}
		}

		internal static IReadOnlyList<DBVersion> ReadAll(IDbCommand command)
		{
			if (command == null) throw new ArgumentNullException("command");
			command.Transaction = null;
			command.CommandText = "SELECT * FROM [" + TableName + "]";
			var result = new List<DBVersion>();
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

		internal static DBVersion ReadOrDefault(IDbConnection connection, Guid id)
		{
			if (connection == null) throw new ArgumentNullException("connection");
			using (var command = connection.CreateCommand())
            {
				command.CommandText = "SELECT * FROM [" + TableName + "] WHERE [Id]=@Id";
				// A new command has no parameters yet, so no Clear is needed, unlike in the
				// command overload.
				command.AddParameter("Id", id);
				command.Transaction = null;
				using (var record = command.ExecuteReader()) {
					EnsureColumnIndices(record);
					return record.Read() ? Read(record) : null;
				}
			}
		}

		internal static DBVersion ReadOrDefault(IDbCommand command, Guid id)
		{
			if (command == null) throw new ArgumentNullException("command");
			command.CommandText = "SELECT * FROM [" + TableName + "] WHERE [Id]=@Id";
			command.Parameters.Clear();
			command.AddParameter("Id", id);
			command.Transaction = null;
			using (var record = command.ExecuteReader())
			{
				EnsureColumnIndices(record);
				// Returns null when no row has the given Id.
				return record.Read() ? Read(record) : null;
			}
		}

		internal static int Insert(DBVersion dBVersion, IDbCommand command)
		{
			if (dBVersion == null) throw new ArgumentNullException("dBVersion");
			if (command == null) throw new ArgumentNullException("command");
			command.CommandText =
				"INSERT INTO [" + TableName + "] " +
				"([Id]) " +
				"VALUES " +
				"(@Id)";
			command.Parameters.Clear();
			command.AddParameter("Id", dBVersion.Id);
			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Setting Id to its own value changes nothing in the row; only the returned count matters.
		/// An Id stored once gives 1 and an absent Id gives 0, and UpdateOrInsertAndDelete reads
		/// that count to choose between onUpdate and Insert.
		/// </summary>
		internal static int Update(DBVersion dBVersion, IDbCommand command)
		{
			if (dBVersion == null) throw new ArgumentNullException("dBVersion");
			if (command == null) throw new ArgumentNullException("command");
			command.CommandText =
				"UPDATE [" + TableName + "] SET " +
				"[Id]=@Id " +
				"WHERE " +
				 "[Id]=@Id";
			command.Parameters.Clear();
			command.AddParameter("Id", dBVersion.Id);
			return command.ExecuteNonQueryChecked();
		}

		internal static void UpdateOrInsert(DBVersion dBVersion, IDbTransaction transaction) {
			if (dBVersion == null) throw new ArgumentNullException("dBVersion");
			UpdateOrInsert(new[] {dBVersion}, transaction);
		}

		internal static void UpdateOrInsert(IReadOnlyCollection<DBVersion> dBVersions, IDbTransaction transaction) {
			UpdateOrInsertAndDelete(dBVersions, Array.Empty<Guid>(), transaction);
		}

		/// <summary>
		/// Works inside the caller's transaction and leaves commit or rollback to the caller. With
		/// items A (stored) and B (not stored), A's Update returns 1 and onUpdate is called, while
		/// B's returns 0 and B is inserted. After that, every Id in idsToDelete is removed.
		/// </summary>
		internal static void UpdateOrInsertAndDelete(IReadOnlyCollection<DBVersion> dBVersions, IReadOnlyCollection<Guid> idsToDelete, IDbTransaction transaction, Action<DBVersion> onUpdate = null) {
			if (dBVersions == null) throw new ArgumentNullException("dBVersions");
			if (idsToDelete == null) throw new ArgumentNullException("idsToDelete");
			if (transaction == null) throw new ArgumentNullException("transaction");
			using (var command = transaction.Connection.CreateCommand()) {
				command.Transaction = transaction;
				foreach (var dBVersion in dBVersions) {
					if (Update(dBVersion, command) == 1)
					{
						onUpdate?.Invoke(dBVersion);
					} else
					{
						Insert(dBVersion, command);
					}
				}
				// Deletes come after all upserts, so an Id that is both upserted and listed here
				// ends up removed.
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
			/// GetOrdinal throws if the reader has no Id column.
			/// </summary>
			public ColumnIndicesContainer(IDataRecord record)
			{
				Id = record.GetOrdinal("Id");
			}

			internal readonly int Id;
		}
	}
}
