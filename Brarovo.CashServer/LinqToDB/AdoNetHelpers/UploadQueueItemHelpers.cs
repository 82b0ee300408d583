namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers {
	using Brarovo.CashServer.Data.Entities.Events;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;

	/// <summary>
	/// Maps UploadQueueItem to the UploadQueue table, with [Index] as the key for every read,
	/// update and delete. The column ordinals are shared static state, filled by the first reader.
	/// </summary>
	internal static class UploadQueueItemHelpers {
		#pragma warning disable 0414
		/// <summary>Represents the 'UploadQueueItem' table name.</summary>
		public const string TableName = "UploadQueue";
		#pragma warning restore 0414

		#pragma warning disable 0414
		/// <summary>Represents the 'UploadQueueItem' table primary key index name.</summary>
		public const string PkIndexName = "PK_UploadQueue";
		#pragma warning restore 0414

		private static ColumnIndicesContainer columnIndices;

		/// <summary>Gets the column indices for <see cref="UploadQueueItem"/>.</summary>
		/// <exception cref="InvalidOperationException">Thrown if column indices aren't initialized.</exception>
		public static ColumnIndicesContainer ColumnIndices {
			get {
				if (columnIndices == null) {
					throw new InvalidOperationException("Column indices for UploadQueueItem haven't been initialized yet.");
				}

				return columnIndices;
			}
		}

		/// <summary>
		/// Saves indices of columns for UploadQueueItem into this helper's state
		/// to speed up the object materialization code.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord record) {
			// The ordinals are cached once for the whole process and never refreshed. Every later
			// reader must return the same column layout as the first one, because SELECT * takes
			// its order from the table.
			if (columnIndices != null) {
				return;
			}

			columnIndices = new ColumnIndicesContainer(record);
		}

		/// <summary>
		/// Reads <see cref="UploadQueueItem"/> instance from database.
		/// </summary>
		/// <param name="record">Database record.</param>
		/// <returns>Newly read <see cref="UploadQueueItem"/> instance.</returns>
		public static UploadQueueItem Read(IDataRecord record) {
			if (record == null) {
				throw new ArgumentNullException(nameof(record));
			}

			// The columns Index, Id, Type and IsDeleted are read without a null check. Only Xml
			// may hold a database NULL.
			return new UploadQueueItem {
				Index = record.GetInt32(ColumnIndices.Index),
				Id = record.GetGuid(ColumnIndices.Id),
				Type = record.GetString(ColumnIndices.Type),
				IsDeleted = record.GetBoolean(ColumnIndices.IsDeleted),
				Xml = record.IsDBNull(ColumnIndices.Xml) ? null : record.GetString(ColumnIndices.Xml)
			};
		}

		/// <summary>
		/// Reads all instances of <see cref="UploadQueueItem"/>.
		/// </summary>
		/// <param name="connection">Database connection.</param>
		/// <returns>A list of all instances of <see cref="UploadQueueItem"/>.</returns>
		public static IReadOnlyList<UploadQueueItem> ReadAll(IDbConnection connection) {
			if (connection == null) {
				throw new ArgumentNullException(nameof(connection));
			}

			using (var command = connection.CreateCommand()) {
				return ReadAll(command);
			}
		}

		/// <summary>
		/// Reads all instances of <see cref="UploadQueueItem"/>.
		/// </summary>
		/// <param name="command">Database command.</param>
		/// <returns>A list of all instances of <see cref="UploadQueueItem"/>.</returns>
		public static IReadOnlyList<UploadQueueItem> ReadAll(IDbCommand command) {
			if (command == null) {
				throw new ArgumentNullException(nameof(command));
			}

			// The command is taken to run outside any transaction. A caller's command that is
			// bound to a transaction loses that binding here.
			command.Transaction = null;
			command.CommandText = "SELECT * FROM [UploadQueue]";
			var result = new List<UploadQueueItem>();
			using (var reader = command.ExecuteReader()) {
				// This must run before Read, which throws InvalidOperationException through
				// ColumnIndices while the cache is still empty. It runs even when the table has no
				// rows, because the reader still exposes its columns.
				EnsureColumnIndices(reader);
				while (reader.Read()) {
					result.Add(Read(reader));
				}
			}

			return result;
		}

		/// <summary>
		/// Reads the single instance of <see cref="UploadQueueItem"/> or returns <c>null</c>.
		/// </summary>
		/// <param name="connection">Database connection.</param>
		/// <returns>Read <see cref="UploadQueueItem"/> instance or <c>null</c>.</returns>
		public static UploadQueueItem ReadOrDefault(IDbConnection connection, int index) {
			if (connection == null) {
				throw new ArgumentNullException(nameof(connection));
			}

			using (var command = connection.CreateCommand()) {
				command.CommandText = "SELECT * FROM [UploadQueue] WHERE [Index]=@Index";

				command.AddParameter("Index", index);
				command.Transaction = null;

				using (var reader = command.ExecuteReader()) {
					EnsureColumnIndices(reader);
					// Only the first row is read. Because [Index] is the primary key, at most one
					// row can match, and a missing row gives null instead of an exception.
					if (reader.Read()) {
						return Read(reader);
					}

					return null;
				}
			}
		}

		/// <summary>
		/// Reads the single instance of <see cref="UploadQueueItem"/> or returns <c>null</c>.
		/// </summary>
		/// <param name="command">Database command.</param>
		/// <returns>Read <see cref="UploadQueueItem"/> instance or <c>null</c>.</returns>
		public static UploadQueueItem ReadOrDefault(IDbCommand command, int index) {
			if (command == null) {
				throw new ArgumentNullException(nameof(command));
			}

			command.CommandText = "SELECT * FROM [UploadQueue] WHERE [Index]=@Index";
			command.Parameters.Clear();

			command.AddParameter("Index", index);

			// A command passed in by the caller is reused, so the old parameters are cleared above
			// and the transaction is reset here. Otherwise the previous parameters and transaction
			// would still apply to this query.
			command.Transaction = null;

			using (var reader = command.ExecuteReader()) {
				EnsureColumnIndices(reader);
				if (reader.Read()) {
					return Read(reader);
				}

				return null;
			}
		}

		/// <summary>
		/// Inserts the specified <see cref="UploadQueueItem"/> instance into the database.
		/// </summary>
		/// <param name="command">Database command.</param>
		/// <param name="uploadQueueItem">
		/// Upload queue item to insert.
		/// </param>
		/// <returns>
		/// The number of affected records.
		/// </returns>
		public static int Insert(UploadQueueItem uploadQueueItem, IDbCommand command) {
			if (uploadQueueItem == null) {
				throw new ArgumentNullException(nameof(uploadQueueItem));
			}

			if (command == null) {
				throw new ArgumentNullException(nameof(command));
			}

			command.CommandText = "INSERT INTO [UploadQueue] ([Index], [Id], [Type], [IsDeleted], [Xml]) VALUES (@Index, @Id, @Type, @IsDeleted, @Xml)";
			command.Parameters.Clear();

			command.AddParameter("Index", uploadQueueItem.Index);
			command.AddParameter("Id", uploadQueueItem.Id);
			command.AddParameter("Type", uploadQueueItem.Type);
			command.AddParameter("IsDeleted", uploadQueueItem.IsDeleted);
			// A null Xml is sent as DBNull.Value so the column is stored as SQL NULL. Read maps
			// that value back to null through IsDBNull.
			if (uploadQueueItem.Xml != null) {
				command.AddParameter("Xml", uploadQueueItem.Xml);
			} else {
				command.AddParameter("Xml", DBNull.Value);
			}

			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Updates the specified <see cref="UploadQueueItem"/> instance in the database.
		/// </summary>
		/// <param name="command">Database command.</param>
		/// <param name="uploadQueueItem">
		/// Upload queue item to update.
		/// </param>
		/// <returns>
		/// The number of affected records.
		/// </returns>
		public static int Update(UploadQueueItem uploadQueueItem, IDbCommand command) {
			if (uploadQueueItem == null) {
				throw new ArgumentNullException(nameof(uploadQueueItem));
			}

			if (command == null) {
				throw new ArgumentNullException(nameof(command));
			}

			// The row is found by [Index], and every other column is overwritten, Id included. A
			// changed Id therefore replaces the stored one and never matches a different row.
			command.CommandText = "UPDATE [UploadQueue] SET [Id]=@Id, [Type]=@Type, [IsDeleted]=@IsDeleted, [Xml]=@Xml WHERE [Index]=@Index";
			command.Parameters.Clear();

			command.AddParameter("Index", uploadQueueItem.Index);
			command.AddParameter("Id", uploadQueueItem.Id);
			command.AddParameter("Type", uploadQueueItem.Type);
			command.AddParameter("IsDeleted", uploadQueueItem.IsDeleted);
			if (uploadQueueItem.Xml != null) {
				command.AddParameter("Xml", uploadQueueItem.Xml);
			} else {
				command.AddParameter("Xml", DBNull.Value);
			}

			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Updates or inserts the specified <see cref="UploadQueueItem"/> instance in the database.
		/// </summary>
		/// <param name="uploadQueueItem">
		/// Upload queue item to update or insert.
		/// </param>
		/// <param name="transaction">Transaction to use.</param>
		public static void UpdateOrInsert(UploadQueueItem uploadQueueItem, IDbTransaction transaction) {
			if (uploadQueueItem == null) {
				throw new ArgumentNullException(nameof(uploadQueueItem));
			}

			UpdateOrInsert(new[] { uploadQueueItem }, transaction);
		}

		/// <summary>
		/// Updates or inserts the specified <see cref="UploadQueueItem"/> instances in the database.
		/// </summary>
		/// <param name="uploadQueueItems">
		/// Upload queue items to update or insert.
		/// </param>
		/// <param name="transaction">Transaction to use.</param>
		public static void UpdateOrInsert(
			IReadOnlyCollection<UploadQueueItem> uploadQueueItems,
			IDbTransaction transaction
		) {
			// An empty array stands for "nothing to delete", since UpdateOrInsertAndDelete rejects
			// null for that argument.
			UpdateOrInsertAndDelete(uploadQueueItems, new int[] { }, transaction);
		}

		/// <summary>
		/// Updates or inserts the specified <see cref="UploadQueueItem"/> instances in the database
		/// and deletes entries by the specified IDs.
		/// </summary>
		/// <param name="uploadQueueItems">
		/// Upload queue items to update or insert.
		/// </param>
		/// <param name="idsToDelete">
		/// IDs of entries to delete.
		/// </param>
		/// <param name="transaction">Transaction to use.</param>
		/// <param name="onUpdate">If it's specified, it will be called after <see cref="UploadQueueItem"/> has been updated.</param>
		public static void UpdateOrInsertAndDelete(
			IReadOnlyCollection<UploadQueueItem> uploadQueueItems,
			IReadOnlyCollection<int> idsToDelete,
			IDbTransaction transaction,
			Action<UploadQueueItem> onUpdate = null
		) {
			if (uploadQueueItems == null) {
				throw new ArgumentNullException(nameof(uploadQueueItems));
			}

			if (idsToDelete == null) {
				throw new ArgumentNullException(nameof(idsToDelete));
			}

			if (transaction == null) {
				throw new ArgumentNullException(nameof(transaction));
			}

			// The command comes from the transaction's connection and is bound to the transaction.
			// All upserts and deletes then commit or roll back together, and the caller owns the
			// commit.
			using (var command = transaction.Connection.CreateCommand()) {
				command.Transaction = transaction;

				// Update runs first and Insert only when no row matched, so an existing row is
				// never inserted twice. A count other than 1, including 0 for a new item, falls
				// through to Insert; onUpdate runs only for items that already existed.
				foreach (var uploadQueueItem in uploadQueueItems) {
					if (Update(uploadQueueItem, command) == 1) {
						onUpdate?.Invoke(uploadQueueItem);
						continue;
					}

					Insert(uploadQueueItem, command);
				}

				// Deletes run after all upserts on the same command and transaction. An index that
				// is also in uploadQueueItems is therefore written first and then removed.
				foreach (var id in idsToDelete) {
					// The values in idsToDelete are matched against [Index] and not against the
					// Guid Id column. A value with no matching row deletes nothing.
					command.CommandText = "DELETE FROM [UploadQueue] WHERE [Index]=@Index";
					command.Parameters.Clear();

					command.AddParameter("Index", id);

					command.ExecuteNonQueryChecked();
				}
			}
		}

		internal class ColumnIndicesContainer {
			public readonly int Index;
			public readonly int Id;
			public readonly int Type;
			public readonly int IsDeleted;
			public readonly int Xml;

			public ColumnIndicesContainer(IDataRecord record) {
				// GetOrdinal throws if any of these columns is missing from the first reader, and
				// columnIndices then stays null.
				Index = record.GetOrdinal("Index");
				Id = record.GetOrdinal("Id");
				Type = record.GetOrdinal("Type");
				IsDeleted = record.GetOrdinal("IsDeleted");
				Xml = record.GetOrdinal("Xml");
			}
		}
	}
}
