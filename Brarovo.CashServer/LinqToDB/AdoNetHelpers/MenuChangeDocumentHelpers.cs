/*
 * Reads and writes rows of the MenuChangeDocuments table with raw ADO.NET commands, mapping each
 * row to a MenuChangeDocument and back. Column ordinals are taken from the first reader opened and
 * kept in a static cache that every later Read call uses, so Read works only after
 * EnsureColumnIndices has seen a record. The read methods clear the command's transaction and
 * return an empty list or null when no row exists. The write methods share one command bound to
 * the caller's transaction: each document is first updated by Id and inserted only when the update
 * did not touch exactly one row, and then the listed ids are deleted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JetBrains.Annotations;
using Brarovo.CashServer.Data.PriceList;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	internal static class MenuChangeDocumentHelpers
	{
		#region Constants

		internal const string TableName = "MenuChangeDocuments";
		internal const string PkIndexName = "PK_MenuChangeDocuments";

		#endregion

		#region Fields

		/// <summary>
		/// Static ordinal cache shared by all callers of this class. It stays null until
		/// EnsureColumnIndices first runs and is never refreshed after that.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;

		#endregion

		#region Properties

		/// <summary>
		/// Throws InvalidOperationException when Read is reached before any reader has passed
		/// through EnsureColumnIndices.
		/// </summary>
		private static ColumnIndicesContainer ColumnIndices =>
			columnIndices ?? throw new InvalidOperationException($"Column indices for {nameof(MenuChangeDocument)} haven't been initialized yet.");

		#endregion

		#region Methods

		/// <summary>
		/// Only the first call has any effect. Later readers reuse the cached ordinals, which holds
		/// because every query here selects all columns of the same table.
		/// </summary>
		internal static void EnsureColumnIndices([NotNull] IDataRecord record)
		{
			if (columnIndices != null)
				return;

			columnIndices = new ColumnIndicesContainer(record);
		}

		internal static MenuChangeDocument Read([NotNull] IDataRecord record)
		{
			if (record == null) throw new ArgumentNullException(nameof(record));

			// IntervalsString is the only column checked for DBNull. The other columns are read
			// with no null check, so they are expected to always hold values.
			return new MenuChangeDocument
			{
				Id = record.GetGuid(ColumnIndices.Id),
				Name = record.GetString(ColumnIndices.Name),
				DateFrom = record.GetDateTime(ColumnIndices.DateFrom),
				DateTo = record.GetDateTime(ColumnIndices.DateTo),
				IntervalsString = record.IsDBNull(ColumnIndices.IntervalsString) ? null : record.GetString(ColumnIndices.IntervalsString),
			};
		}

		/// <summary>
		/// The command is disposed after ReadAll(IDbCommand) returns. That is safe because the rows
		/// are copied into a list before the reader closes.
		/// </summary>
		internal static IReadOnlyList<MenuChangeDocument> ReadAll(
			[NotNull] IDbConnection connection)
		{
			if (connection == null) throw new ArgumentNullException(nameof(connection));

			using (var command = connection.CreateCommand())
				return ReadAll(command);
		}

		internal static IReadOnlyList<MenuChangeDocument> ReadAll(
			[NotNull] IDbCommand command)
		{
			if (command == null) throw new ArgumentNullException(nameof(command));

			// Clears the transaction before running, so the select does not run under any
			// transaction left on a reused command.
			command.Transaction = null;
			command.CommandText = $"SELECT * FROM [{TableName}]";

			var documents = new List<MenuChangeDocument>();

			using (var reader = command.ExecuteReader())
			{
				// Ordinals are resolved before the first row is read, even when the query returns
				// no rows.
				EnsureColumnIndices(reader);

				while (reader.Read())
				{
					documents.Add(Read(reader));
				}

				return documents;
			}
		}

		/// <summary>
		/// Returns null when no row has this Id. Only the first matching row is read.
		/// </summary>
		internal static MenuChangeDocument ReadOrDefault([NotNull] IDbConnection connection, Guid id)
		{
			if (connection == null) throw new ArgumentNullException(nameof(connection));

			using (var command = connection.CreateCommand())
			{
				command.CommandText = $"SELECT * FROM [{TableName}] WHERE [Id]=@Id";
				// Parameters are not cleared here because the command was just created.
				command.AddParameter("Id", id);
				command.Transaction = null;

				using (var reader = command.ExecuteReader())
				{
					EnsureColumnIndices(reader);

					return reader.Read()
						? Read(reader)
						: null;
				}
			}
		}

		internal static MenuChangeDocument ReadOrDefault([NotNull] IDbCommand command, Guid id)
		{
			if (command == null) throw new ArgumentNullException(nameof(command));

			command.CommandText = $"SELECT * FROM [{TableName}] WHERE [Id]=@Id";
			// Clearing is needed on a reused command, or a second @Id parameter would be added
			// next to the one left from an earlier statement.
			command.Parameters.Clear();
			command.AddParameter("Id", id);
			command.Transaction = null;

			using (var reader = command.ExecuteReader())
			{
				EnsureColumnIndices(reader);

				return reader.Read()
					? Read(reader)
					: null;
			}
		}

		/// <summary>
		/// Adds a row holding all five columns and returns the affected-row count from
		/// ExecuteNonQueryChecked. A null IntervalsString is sent as DBNull so it is stored as SQL
		/// NULL.
		/// </summary>
		internal static int Insert(
			[NotNull] MenuChangeDocument menuChangeDocument,
			[NotNull] IDbCommand command)
		{
			if (menuChangeDocument == null) throw new ArgumentNullException(nameof(menuChangeDocument));
			if (command == null) throw new ArgumentNullException(nameof(command));

			command.CommandText = $"INSERT INTO [{TableName}] " +
			                      "([Id], [Name], [DateFrom], [DateTo], [IntervalsString]) VALUES " +
			                      "(@Id, @Name, @DateFrom, @DateTo, @IntervalsString)";
			command.Parameters.Clear();

			command.AddParameter("Id", menuChangeDocument.Id);
			command.AddParameter("Name", menuChangeDocument.Name);
			command.AddParameter("DateFrom", menuChangeDocument.DateFrom);
			command.AddParameter("DateTo", menuChangeDocument.DateTo);
			command.AddParameter("IntervalsString", menuChangeDocument.IntervalsString ?? (object)DBNull.Value);

			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Overwrites every column except Id for the row with the same Id. It returns the affected
		/// count, and UpdateOrInsertAndDelete reads that count to choose between update and insert:
		/// 0 means no such row exists yet.
		/// </summary>
		internal static int Update(
			[NotNull] MenuChangeDocument menuChangeDocument,
			[NotNull] IDbCommand command)
		{
			if (menuChangeDocument == null) throw new ArgumentNullException(nameof(menuChangeDocument));
			if (command == null) throw new ArgumentNullException(nameof(command));

			command.CommandText = $"UPDATE [{TableName}] SET " +
			                      "[Name]=@Name, [DateFrom]=@DateFrom, [DateTo]=@DateTo, [IntervalsString]=@IntervalsString " +
			                      "WHERE [Id]=@Id";
			command.Parameters.Clear();

			command.AddParameter("Id", menuChangeDocument.Id);
			command.AddParameter("Name", menuChangeDocument.Name);
			command.AddParameter("DateFrom", menuChangeDocument.DateFrom);
			command.AddParameter("DateTo", menuChangeDocument.DateTo);
			command.AddParameter("IntervalsString", menuChangeDocument.IntervalsString ?? (object)DBNull.Value);

			return command.ExecuteNonQueryChecked();
		}

		internal static void UpdateOrInsert(
			[NotNull] MenuChangeDocument menuChangeDocument,
			[NotNull] IDbTransaction transaction)
		{
			if (menuChangeDocument == null) throw new ArgumentNullException(nameof(menuChangeDocument));

			// Wraps the document in a one-element array, so a single upsert takes the same path as
			// a batch.
			UpdateOrInsert(new[] { menuChangeDocument }, transaction);
		}

		internal static void UpdateOrInsert(
			[NotNull] IReadOnlyCollection<MenuChangeDocument> menuChangeDocuments,
			[NotNull] IDbTransaction transaction)
		{
			// An empty delete list means only the upsert loop runs. No onUpdate callback is
			// passed.
			UpdateOrInsertAndDelete(menuChangeDocuments, Array.Empty<Guid>(), transaction);
		}

		/// <summary>
		/// One command bound to the transaction is reused for every statement, and each step
		/// replaces CommandText and Parameters first. Example: with A already stored and B new,
		/// updating A returns 1 and onUpdate(A) runs, while updating B returns 0 so Insert(B)
		/// follows. Deletes run after all upserts, so an id in both lists ends up deleted. Commit
		/// and rollback are left to the caller.
		/// </summary>
		internal static void UpdateOrInsertAndDelete(
			[NotNull] IReadOnlyCollection<MenuChangeDocument> menuChangeDocuments,
			[NotNull] IReadOnlyCollection<Guid> idsToDelete,
			[NotNull] IDbTransaction transaction,
			[CanBeNull] Action<MenuChangeDocument> onUpdate = null)
		{
			if (menuChangeDocuments == null) throw new ArgumentNullException(nameof(menuChangeDocuments));
			if (idsToDelete == null) throw new ArgumentNullException(nameof(idsToDelete));
			if (transaction == null) throw new ArgumentNullException(nameof(transaction));

			using (var command = transaction.Connection.CreateCommand())
			{
				command.Transaction = transaction;

				foreach (var menuChangeDocument in menuChangeDocuments)
				{
					int affectedCount = Update(menuChangeDocument, command);

					// Any count other than 1 leads to an insert, not only 0.
					if (affectedCount == 1)
					{
						onUpdate?.Invoke(menuChangeDocument);
					}
					else
					{
						Insert(menuChangeDocument, command);
					}
				}

				// Each id gets its own DELETE statement, and the affected count is not inspected
				// here.
				foreach (var menuChangeDocumentId in idsToDelete)
				{
					command.CommandText = $"DELETE FROM [{TableName}] WHERE [Id]=@Id";
					command.Parameters.Clear();
					command.AddParameter("Id", menuChangeDocumentId);

					command.ExecuteNonQueryChecked();
				}
			}
		}

		#endregion

		#region Nested Types

		/// <summary>
		/// Holds the ordinal of each column. Each column is looked up by a name taken from nameof
		/// of its field, so renaming a field changes which column is looked up.
		/// </summary>
		internal sealed class ColumnIndicesContainer
		{
			#region Fields

			internal readonly int Id;
			internal readonly int Name;
			internal readonly int DateFrom;
			internal readonly int DateTo;
			internal readonly int IntervalsString;

			#endregion

			#region Constructors

			public ColumnIndicesContainer([NotNull] IDataRecord record)
			{
				// GetOrdinal throws when the reader has no column with that name, so the first
				// read fails if the table lacks any of these five columns.
				Id = record.GetOrdinal(nameof(Id));
				Name = record.GetOrdinal(nameof(Name));
				DateFrom = record.GetOrdinal(nameof(DateFrom));
				DateTo = record.GetOrdinal(nameof(DateTo));
				IntervalsString = record.GetOrdinal(nameof(IntervalsString));
			}

			#endregion
		}

		#endregion
	}
}
