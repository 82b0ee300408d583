/*
 * Maps rows of the DBVersion table, with an Id and a nullable AppVersion, to DBAndAppVersion
 * objects, and writes them back. Reads go through a static, lazily filled cache of column ordinals
 * taken from the first reader opened. Writes reuse one command per call. UpdateOrInsertAndDelete
 * is the batch entry point: it tries an UPDATE for each item and falls back to an INSERT when the
 * update does not report exactly one row. It then deletes the given ids, all on a single command
 * bound to the caller's transaction. Both UpdateOrInsert overloads funnel into it with an empty
 * delete list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	internal static class DBAndAppVersionHelpers
	{
		public const string TableName = "DBVersion";
		public const string PkIndexName = "PK_DBVersion";

		/// <summary>
		/// The cache is separate from the one in DBVersionHelpers even though both read the same
		/// table, so each class resolves ordinals on its own first read.
		/// </summary>
		private static ColumnIndicesContainer columnIndices = null;
		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				if (columnIndices == null)
					throw new InvalidOperationException("Column indices for DBAndAppVersion haven't been initialized yet.");
				return columnIndices;
			}
		}

		/// <summary>
		/// Only the first call builds the container; later calls ignore their record, so the column
		/// order of the first result is kept for the process lifetime.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord record)
		{
			if (columnIndices != null)
				return;
			columnIndices = new ColumnIndicesContainer(record);
		}

		/// <summary>
		/// Read needs ColumnIndices to be initialised already; called before any query method, it
		/// throws InvalidOperationException. Id is read as a Guid with no DBNull check, and
		/// AppVersion maps DBNull to null.
		/// </summary>
		public static DBAndAppVersion Read(IDataRecord record)
		{
			if (record == null)
				throw new ArgumentNullException("record");
			return new DBAndAppVersion
			{
				Id = record.GetGuid(ColumnIndices.Id),
				AppVersion = record.IsDBNull(ColumnIndices.AppVersion) ? null : record.GetString(ColumnIndices.AppVersion)
			};
		}

		public static IReadOnlyList<DBAndAppVersion> ReadAll(IDbConnection connection)
		{
			if (connection == null)
				throw new ArgumentNullException("connection");
			using (var command = connection.CreateCommand())
			{
				return ReadAll(command);
			}
		}

		public static IReadOnlyList<DBAndAppVersion> ReadAll(IDbCommand command)
		{
			if (command == null)
				throw new ArgumentNullException("command");
			// Setting Transaction to null means the SELECT does not join a transaction the reused
			// command was bound to.
			command.Transaction = null;
			command.CommandText = $"SELECT * FROM [{TableName}]";
			var result = new List<DBAndAppVersion>();
			using (var reader = command.ExecuteReader())
			{
				EnsureColumnIndices(reader);
				while (reader.Read())
					result.Add(Read(reader));
			}
			return result;
		}

		/// <summary>
		/// A fresh command is created, so no Parameters.Clear is needed before binding Id. The
		/// first matching row is returned, or null when none matches.
		/// </summary>
		public static DBAndAppVersion ReadOrDefault(IDbConnection connection, Guid id)
		{
			if (connection == null)
				throw new ArgumentNullException("connection");
			using (var command = connection.CreateCommand())
			{
				command.CommandText = $"SELECT * FROM [{TableName}] WHERE [Id]=@Id";
				command.AddParameter("Id", id);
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

		public static DBAndAppVersion ReadOrDefault(IDbCommand command, Guid id)
		{
			if (command == null)
				throw new ArgumentNullException("command");
			// This overload reuses the caller's command and keeps its transaction. Its old
			// parameters are cleared so that only @Id is bound.
			command.CommandText = $"SELECT * FROM [{TableName}] WHERE [Id]=@Id";
			command.Parameters.Clear();
			command.AddParameter("Id", id);
			using (var reader = command.ExecuteReader())
			{
				EnsureColumnIndices(reader);
				if (reader.Read())
					return Read(reader);
				return null;
			}
		}

		/// <summary>
		/// A null AppVersion is stored as DBNull. The returned count comes from
		/// ExecuteNonQueryChecked.
		/// </summary>
		public static int Insert(DBAndAppVersion dBAndAppVersion, IDbCommand command)
		{
			if (dBAndAppVersion == null)
				throw new ArgumentNullException("dBAndAppVersion");
			if (command == null)
				throw new ArgumentNullException("command");
			command.CommandText = $"INSERT INTO [{TableName}] " +
				"([Id], [AppVersion]) VALUES " +
				"(@Id, @AppVersion)";
			command.Parameters.Clear();
			command.AddParameter("Id", dBAndAppVersion.Id);
			if (dBAndAppVersion.AppVersion != null)
				command.AddParameter("AppVersion", dBAndAppVersion.AppVersion);
			else
				command.AddParameter("AppVersion", DBNull.Value);
			return command.ExecuteNonQueryChecked();
		}

		public static int Update(DBAndAppVersion dBAndAppVersion, IDbCommand command)
		{
			if (dBAndAppVersion == null)
				throw new ArgumentNullException("dBAndAppVersion");
			if (command == null)
				throw new ArgumentNullException("command");
			// The row is matched by Id. The count returned is what UpdateOrInsertAndDelete checks
			// against 1 to decide whether an insert is needed.
			command.CommandText = $"UPDATE [{TableName}] SET " +
				"[AppVersion]=@AppVersion WHERE [Id]=@Id";
			command.Parameters.Clear();
			command.AddParameter("Id", dBAndAppVersion.Id);
			if (dBAndAppVersion.AppVersion != null)
				command.AddParameter("AppVersion", dBAndAppVersion.AppVersion);
			else
				command.AddParameter("AppVersion", DBNull.Value);
			return command.ExecuteNonQueryChecked();
		}

		public static void UpdateOrInsert(DBAndAppVersion dBAndAppVersion, IDbTransaction transaction)
		{
			if (dBAndAppVersion == null)
				throw new ArgumentNullException("dBAndAppVersion");
			// A single item is wrapped in a one-element array and goes through the same batch
			// path.
			UpdateOrInsert(new[] { dBAndAppVersion }, transaction);
		}

		public static void UpdateOrInsert(IReadOnlyCollection<DBAndAppVersion> dBAndAppVersions, IDbTransaction transaction)
		{
			UpdateOrInsertAndDelete(dBAndAppVersions, new Guid[0], transaction);
		}

		/// <summary>
		/// For example, with items A (Id present) and B (Id absent), Update(A) returns 1, so
		/// onUpdate(A) runs. Update(B) returns 0, so B is inserted. Then each id in idsToDelete is
		/// deleted. onUpdate is never called for inserted items.
		/// </summary>
		public static void UpdateOrInsertAndDelete(
			IReadOnlyCollection<DBAndAppVersion> dBAndAppVersions,
			IReadOnlyCollection<Guid> idsToDelete,
			IDbTransaction transaction,
			Action<DBAndAppVersion> onUpdate = null)
		{
			if (dBAndAppVersions == null)
				throw new ArgumentNullException("dBAndAppVersions");
			if (idsToDelete == null)
				throw new ArgumentNullException("idsToDelete");
			if (transaction == null)
				throw new ArgumentNullException("transaction");
			// One command serves every update, insert and delete. Each helper resets its text and
			// parameters before running, so the statements do not leak into each other.
			using (var command = transaction.Connection.CreateCommand())
			{
				command.Transaction = transaction;
				foreach (var item in dBAndAppVersions)
				{
					// Any count other than 1, including 0, leads to an insert.
					if (DBAndAppVersionHelpers.Update(item, command) == 1)
					{
						if (onUpdate != null)
							onUpdate(item);
					}
					else
					{
						DBAndAppVersionHelpers.Insert(item, command);
					}
				}
				// Deletes run after all upserts, so an id that appears in both lists ends up
				// deleted.
				foreach (var id in idsToDelete)
				{
					command.CommandText = $"DELETE FROM [{TableName}] WHERE [Id]=@Id";
					command.Parameters.Clear();
					command.AddParameter("Id", id);
					command.ExecuteNonQueryChecked();
				}
			}
		}

		/// <summary>
		/// Ordinals of the Id and AppVersion columns, looked up by name once per process.
		/// </summary>
		internal class ColumnIndicesContainer
		{
			public readonly int Id;
			public readonly int AppVersion;

			public ColumnIndicesContainer(IDataRecord record)
			{
				Id = record.GetOrdinal("Id");
				AppVersion = record.GetOrdinal("AppVersion");
			}
		}
	}
}
