/*
 * Maps rows of the MenuChangeDocuments table to MenuChangeDocument objects and back through plain
 * ADO.NET commands. Every reader first passes through EnsureColumnIndices, which caches the column
 * ordinals of the first result set in a static field. Read then uses those ordinals for every
 * later row. Writes go through Insert and Update, which rebuild the text and parameters of a
 * caller-supplied command. UpdateOrInsertAndDelete combines them inside one transaction: each
 * document is updated first and inserted only when no row matched, then the given ids are deleted.
 */
#pragma warning disable IDE0060
namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	using System;
	using System.Collections.Generic;
	using System.Data;

	using global::Brarovo.CashServer.Data;
	using global::Brarovo.CashServer.Data.PriceList;
	using global::Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
	using global::Brarovo.Framework.Common.XmlSerialization.SerializationContexts;

	internal static class MenuChangeDocumentHelpers
	{
		public const string TableName = "MenuChangeDocuments";
		public const string PkIndexName = "PK_MenuChangeDocuments";

		/// <summary>
		/// Shared by every call in the process; it stays null until the first reader is seen, and
		/// after that it is never replaced.
		/// </summary>
		private static ColumnIndicesContainer? columnIndices;

		/// <summary>
		/// Read depends on this, so reading a record before any EnsureColumnIndices call throws
		/// InvalidOperationException instead of reading with wrong ordinals.
		/// </summary>
		public static ColumnIndicesContainer ColumnIndices => columnIndices
			?? throw new InvalidOperationException("Column indices for MenuChangeDocument haven't been initialized yet.");

		/// <summary>
		/// Only the first record's layout is captured and later calls keep it. This holds because
		/// every query here selects all columns of the same table, so the ordinals match across
		/// readers.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord record)
		{
			if (columnIndices != null)
				return;
			columnIndices = new ColumnIndicesContainer(record);
		}

		/// <summary>
		/// The caller must have positioned the record on a row and called EnsureColumnIndices. A
		/// DBNull in IntervalsString becomes null; the other four columns are read without a null
		/// check.
		/// </summary>
		public static MenuChangeDocument Read(IDataRecord record)
		{
			if (record == null)
				throw new ArgumentNullException(nameof(record));
			var menuChangeDocument = new MenuChangeDocument
			{
				Id = record.GetGuid(ColumnIndices.Id),
				Name = record.GetString(ColumnIndices.Name),
				DateFrom = record.GetDateTime(ColumnIndices.DateFrom),
				DateTo = record.GetDateTime(ColumnIndices.DateTo),
				IntervalsString = record.IsDBNull(ColumnIndices.IntervalsString) ? null : record.GetString(ColumnIndices.IntervalsString)
			};
			return menuChangeDocument;
		}

		public static IReadOnlyList<MenuChangeDocument> ReadAll(IDbConnection connection)
		{
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));
			// The command is created here and disposed when ReadAll returns, after the reader has
			// been fully drained into the list.
			using var command = connection.CreateCommand();
			return ReadAll(command);
		}

		public static IReadOnlyList<MenuChangeDocument> ReadAll(IDbCommand command)
		{
			if (command == null)
				throw new ArgumentNullException(nameof(command));
			// Clears any transaction the command carried, so the query runs outside it. The text
			// is then replaced, but parameters already on the command are left as they are.
			command.Transaction = null;
			command.CommandText = "SELECT * FROM [MenuChangeDocuments]";
			var list = new List<MenuChangeDocument>();
			using (var record = command.ExecuteReader())
			{
				EnsureColumnIndices(record);
				while (record.Read())
					list.Add(Read(record));
			}
			return list;
		}

		public static MenuChangeDocument? ReadOrDefault(IDbConnection connection, Guid id)
		{
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));
			// A new command has no parameters yet, so unlike the IDbCommand overload there is
			// nothing to clear before adding @Id.
			using var command = connection.CreateCommand();
			command.CommandText = "SELECT * FROM [MenuChangeDocuments] WHERE [Id]=@Id";
			command.AddParameter("Id", id);
			command.Transaction = null;
			using var record = command.ExecuteReader();
			EnsureColumnIndices(record);
			// Only the first row is read; when no row has the given Id the result is null.
			return record.Read()
				? Read(record)
				: (MenuChangeDocument?)null;
		}

		public static MenuChangeDocument? ReadOrDefault(IDbCommand command, Guid id)
		{
			if (command == null)
				throw new ArgumentNullException(nameof(command));
			command.CommandText = "SELECT * FROM [MenuChangeDocuments] WHERE [Id]=@Id";
			// The command may be reused from an earlier call, so leftover parameters are dropped
			// before @Id is added.
			command.Parameters.Clear();
			command.AddParameter("Id", id);
			command.Transaction = null;
			using var record = command.ExecuteReader();
			EnsureColumnIndices(record);
			return record.Read()
				? Read(record)
				: (MenuChangeDocument?)null;
		}

		public static int Insert(MenuChangeDocument menuChangeDocument, IDbCommand command)
		{
			if (menuChangeDocument == null)
				throw new ArgumentNullException(nameof(menuChangeDocument));
			if (command == null)
				throw new ArgumentNullException(nameof(command));
			command.CommandText = "INSERT INTO [MenuChangeDocuments] ([Id], [Name], [DateFrom], [DateTo], [IntervalsString])"
				+ " VALUES (@Id, @Name, @DateFrom, @DateTo, @IntervalsString)";
			command.Parameters.Clear();
			command.AddParameter("Id", menuChangeDocument.Id);
			command.AddParameter("Name", menuChangeDocument.Name);
			command.AddParameter("DateFrom", menuChangeDocument.DateFrom);
			command.AddParameter("DateTo", menuChangeDocument.DateTo);
			// A null IntervalsString is sent as DBNull.Value so that the column is stored as SQL
			// NULL.
			if (menuChangeDocument.IntervalsString != null)
				command.AddParameter("IntervalsString", menuChangeDocument.IntervalsString);
			else
				command.AddParameter("IntervalsString", global::System.DBNull.Value);
			return command.ExecuteNonQueryChecked();
		}

		public static int Update(MenuChangeDocument menuChangeDocument, IDbCommand command)
		{
			if (menuChangeDocument == null)
				throw new ArgumentNullException(nameof(menuChangeDocument));
			if (command == null)
				throw new ArgumentNullException(nameof(command));
			// Matches by Id only, so the returned row count is 1 for a stored document and 0 for a
			// new one; UpdateOrInsertAndDelete relies on this.
			command.CommandText = "UPDATE [MenuChangeDocuments] SET"
				+ " [Name]=@Name," + " [DateFrom]=@DateFrom," + " [DateTo]=@DateTo," + " [IntervalsString]=@IntervalsString"
				+ " WHERE [Id]=@Id";
			command.Parameters.Clear();
			command.AddParameter("Id", menuChangeDocument.Id);
			command.AddParameter("Name", menuChangeDocument.Name);
			command.AddParameter("DateFrom", menuChangeDocument.DateFrom);
			command.AddParameter("DateTo", menuChangeDocument.DateTo);
			if (menuChangeDocument.IntervalsString != null)
				command.AddParameter("IntervalsString", menuChangeDocument.IntervalsString);
			else
				command.AddParameter("IntervalsString", global::System.DBNull.Value);
			return command.ExecuteNonQueryChecked();
		}

		public static void UpdateOrInsert(MenuChangeDocument menuChangeDocument, IDbTransaction transaction)
		{
			if (menuChangeDocument == null)
				throw new ArgumentNullException(nameof(menuChangeDocument));
			UpdateOrInsert(new[] { menuChangeDocument }, transaction);
		}
		/// <summary>
		/// Passes an empty delete list and no onUpdate callback.
		/// </summary>
		public static void UpdateOrInsert(IReadOnlyCollection<MenuChangeDocument> menuChangeDocuments, IDbTransaction transaction)
			=> UpdateOrInsertAndDelete(menuChangeDocuments, Array.Empty<Guid>(), transaction);
		public static void UpdateOrInsertAndDelete(IReadOnlyCollection<MenuChangeDocument> menuChangeDocuments, IReadOnlyCollection<Guid> idsToDelete, IDbTransaction transaction, Action<MenuChangeDocument>? onUpdate = null)
		{
			if (menuChangeDocuments == null)
				throw new ArgumentNullException(nameof(menuChangeDocuments));
			if (idsToDelete == null)
				throw new ArgumentNullException(nameof(idsToDelete));
			if (transaction == null)
				throw new ArgumentNullException(nameof(transaction));
			// One command bound to the transaction is reused for every statement. Update, Insert
			// and each delete reset its text and parameters before running, so no values carry
			// over between statements.
			using var command = transaction.Connection.CreateCommand();
			command.Transaction = transaction;
			foreach (var menuChangeDocument in menuChangeDocuments)
			{
				// Example: for documents A (stored) and B (not stored), Update(A) returns 1 and
				// onUpdate(A) runs; Update(B) returns 0, so Insert(B) runs. onUpdate is never
				// called for inserted documents.
				var rowsAffected = Update(menuChangeDocument, command);
				if (rowsAffected == 1)
					onUpdate?.Invoke(menuChangeDocument);
				else
					Insert(menuChangeDocument, command);
			}
			// Deletes run after all upserts, so an id that appears both among menuChangeDocuments
			// and in idsToDelete ends up removed.
			foreach (var idToDelete in idsToDelete)
			{
				command.CommandText = "DELETE FROM [MenuChangeDocuments] WHERE [Id]=@Id";
				command.Parameters.Clear();
				command.AddParameter("Id", idToDelete);
				command.ExecuteNonQueryChecked();
			}
		}

		/// <summary>
		/// Holds the ordinals of the five columns that Read uses.
		/// </summary>
		internal class ColumnIndicesContainer
		{
			public readonly int Id, Name, DateFrom, DateTo, IntervalsString;

			/// <summary>
			/// GetOrdinal throws when a column is missing. The constructor then never completes, so
			/// the cache is never set from a result set that lacks any of these columns.
			/// </summary>
			public ColumnIndicesContainer(IDataRecord record)
			{
				Id = record.GetOrdinal("Id");
				Name = record.GetOrdinal("Name");
				DateFrom = record.GetOrdinal("DateFrom");
				DateTo = record.GetOrdinal("DateTo");
				IntervalsString = record.GetOrdinal("IntervalsString");
			}
		}
	}
}
#pragma warning restore IDE0060
