/*
 * Maps rows of the DBVersion table to DBVersion objects that carry only an Id, and writes them
 * back. Reads resolve column ordinals once from the first reader and cache them statically, so
 * Read works only after a query method has passed a reader through EnsureColumnIndices. Writes
 * reuse one command. UpdateOrInsertAndDelete tries an UPDATE per item, inserts when the update
 * does not report one row, and then deletes the listed ids, all inside the caller's transaction.
 * The UpdateOrInsert overloads pass an empty delete list to it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	internal static class DBVersionHelpers
	{
		public const string TableName = "DBVersion";
		public const string PkIndexName = "PK_DBVersion";

		/// <summary>
		/// This cache is separate from DBAndAppVersionHelpers' cache for the same table.
		/// </summary>
		private static ColumnIndicesContainer columnIndices = null;
		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				if (columnIndices == null)
					throw new InvalidOperationException("Column indices for DBVersion haven't been initialized yet.");
				return columnIndices;
			}
		}

		/// <summary>
		/// After the first call this does nothing, so ordinals from the first reader are reused for
		/// every later read.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord record)
		{
			if (columnIndices != null)
				return;
			columnIndices = new ColumnIndicesContainer(record);
		}

		public static DBVersion Read(IDataRecord record)
		{
			if (record == null)
				throw new ArgumentNullException("record");
			// Id is read as a Guid with no DBNull check. ColumnIndices throws if no reader has
			// initialised it yet.
			return new DBVersion
			{
				Id = record.GetGuid(ColumnIndices.Id)
			};
		}

		public static IReadOnlyList<DBVersion> ReadAll(IDbConnection connection)
		{
			if (connection == null)
				throw new ArgumentNullException("connection");
			using (var command = connection.CreateCommand())
			{
				return ReadAll(command);
			}
		}

		public static IReadOnlyList<DBVersion> ReadAll(IDbCommand command)
		{
			if (command == null)
				throw new ArgumentNullException("command");
			// Dropping the transaction makes the SELECT run outside whatever transaction the
			// command held.
			command.Transaction = null;
			command.CommandText = $"SELECT * FROM [{TableName}]";
			var result = new List<DBVersion>();
			using (var reader = command.ExecuteReader())
			{
				EnsureColumnIndices(reader);
				while (reader.Read())
					result.Add(Read(reader));
			}
			return result;
		}

		/// <summary>
		/// A new command has no parameters yet, so Id is bound without clearing first. The result
		/// is null when no row matches.
		/// </summary>
		public static DBVersion ReadOrDefault(IDbConnection connection, Guid id)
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

		public static DBVersion ReadOrDefault(IDbCommand command, Guid id)
		{
			if (command == null)
				throw new ArgumentNullException("command");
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

		public static int Insert(DBVersion dBVersion, IDbCommand command)
		{
			if (dBVersion == null)
				throw new ArgumentNullException("dBVersion");
			if (command == null)
				throw new ArgumentNullException("command");
			// Id is the only column written. The count comes from ExecuteNonQueryChecked.
			command.CommandText = $"INSERT INTO [{TableName}] " +
				"([Id]) VALUES " +
				"(@Id)";
			command.Parameters.Clear();
			command.AddParameter("Id", dBVersion.Id);
			return command.ExecuteNonQueryChecked();
		}

		public static int Update(DBVersion dBVersion, IDbCommand command)
		{
			if (dBVersion == null)
				throw new ArgumentNullException("dBVersion");
			if (command == null)
				throw new ArgumentNullException("command");
			// Setting Id to its own value leaves the row unchanged. The affected count therefore
			// only shows whether a row with this Id exists: 1 if present, 0 if absent.
			// UpdateOrInsertAndDelete relies on that count to choose an insert.
			command.CommandText = $"UPDATE [{TableName}] SET " +
				"[Id]=@Id WHERE [Id]=@Id";
			command.Parameters.Clear();
			command.AddParameter("Id", dBVersion.Id);
			return command.ExecuteNonQueryChecked();
		}

		public static void UpdateOrInsert(DBVersion dBVersion, IDbTransaction transaction)
		{
			if (dBVersion == null)
				throw new ArgumentNullException("dBVersion");
			// Wraps the single item in an array so it goes through the batch path.
			UpdateOrInsert(new[] { dBVersion }, transaction);
		}

		public static void UpdateOrInsert(IReadOnlyCollection<DBVersion> dBVersions, IDbTransaction transaction)
		{
			UpdateOrInsertAndDelete(dBVersions, new Guid[0], transaction);
		}

		/// <summary>
		/// For example, items with Ids X (stored) and Y (not stored) give Update counts 1 and 0.
		/// onUpdate(X) runs and Y is inserted. After that, every id in idsToDelete is removed.
		/// Inserted items never reach onUpdate.
		/// </summary>
		public static void UpdateOrInsertAndDelete(
			IReadOnlyCollection<DBVersion> dBVersions,
			IReadOnlyCollection<Guid> idsToDelete,
			IDbTransaction transaction,
			Action<DBVersion> onUpdate = null)
		{
			if (dBVersions == null)
				throw new ArgumentNullException("dBVersions");
			if (idsToDelete == null)
				throw new ArgumentNullException("idsToDelete");
			if (transaction == null)
				throw new ArgumentNullException("transaction");
			// The command is created from the transaction's connection and bound to the
			// transaction, so every statement in the batch shares it.
			using (var command = transaction.Connection.CreateCommand())
			{
				command.Transaction = transaction;
				foreach (var item in dBVersions)
				{
					if (DBVersionHelpers.Update(item, command) == 1)
					{
						if (onUpdate != null)
							onUpdate(item);
					}
					else
					{
						DBVersionHelpers.Insert(item, command);
					}
				}
				// Deletes follow all upserts, so an id in both lists is deleted last.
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
		/// Holds the ordinal of the Id column, looked up once by name.
		/// </summary>
		internal class ColumnIndicesContainer
		{
			public readonly int Id;

			public ColumnIndicesContainer(IDataRecord record)
			{
				Id = record.GetOrdinal("Id");
			}
		}
	}
}
