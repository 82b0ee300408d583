/*
 * Maps rows of the Messages table to Message objects and back using plain ADO.NET commands. A
 * static cache of column ordinals is filled from the first data reader that reaches
 * EnsureColumnIndices, and Read uses it afterwards. The ReadAll and ReadOrDefault methods run a
 * SELECT and fill that cache before calling Read on each row. Insert and Update rebuild the text
 * and parameters of a command they are given. UpdateOrInsertAndDelete combines them on a single
 * command inside the caller's transaction: it tries an update per message, inserts when no row
 * matched, then deletes by id.
 */
using JetBrains.Annotations;
using LinqToDB;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.LinqToDB.DataAccessors.Attributes;
using Brarovo.CashServer.Services.Data;
using System;
using System.Collections.Generic;
using System.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers {
	internal static class MessageHelpers {
		internal const string TableName = "Messages";
		internal const string PkIndexName = "PK_Messages";

		#region Column indices

		/// <summary>
		/// Holds the ordinal of each Message column. Each ordinal is looked up by a name equal to
		/// the matching Message property, so a renamed property needs a renamed column.
		/// </summary>
		internal sealed class ColumnIndicesContainer {
			internal readonly int Id;
			internal readonly int Text;
			internal readonly int CheckerId;
			internal readonly int Sender;
			internal readonly int ReceiveTime;
			internal readonly int ExpireTime;
			internal readonly int Type;
			internal readonly int IsUnread;

			public ColumnIndicesContainer(IDataRecord record) {
				Id = record.GetOrdinal(nameof(Message.Id));
				Text = record.GetOrdinal(nameof(Message.Text));
				CheckerId = record.GetOrdinal(nameof(Message.CheckerId));
				Sender = record.GetOrdinal(nameof(Message.Sender));
				ReceiveTime = record.GetOrdinal(nameof(Message.ReceiveTime));
				ExpireTime = record.GetOrdinal(nameof(Message.ExpireTime));
				Type = record.GetOrdinal(nameof(Message.Type));
				IsUnread = record.GetOrdinal(nameof(Message.IsUnread));
			}
		}

		#region Boilerplate

		/// <summary>
		/// Shared by every caller and set only once. The ordinals from the first reader are reused
		/// for all later readers, so every query here must return the columns in the same order.
		/// </summary>
		private static ColumnIndicesContainer columnIndices = null;
		/// <summary>
		/// Read calls this before any EnsureColumnIndices has run and gets an
		/// InvalidOperationException rather than wrong ordinals.
		/// </summary>
		private static ColumnIndicesContainer ColumnIndices => columnIndices ?? throw new InvalidOperationException("Column indices for Message haven't been initialized yet.");

		/// <summary>
		/// Only the first call does any work. Later calls return at once, even if their reader has
		/// a different column layout.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord record) {
			if (columnIndices != null)
				return;

			columnIndices = new ColumnIndicesContainer(record);
		}

		#endregion

		#endregion

		/// <summary>
		/// Converts the reader's current row. The caller must have called reader.Read() and
		/// EnsureColumnIndices first. Text, CheckerId and Sender may be DBNull and become null. The
		/// other columns are read directly. Type is stored as an integer and cast to MessageType.
		/// </summary>
		[Trusted] [ContractAnnotation("record:null => halt")]
		internal static Message Read([NotNull] IDataRecord record) {
			if (record == null)
				throw new ArgumentNullException(nameof(record));

			var obj = new Message {
				Id = record.GetGuid(ColumnIndices.Id),
				Text = record.IsDBNull(ColumnIndices.Text) ? null : record.GetString(ColumnIndices.Text),
				CheckerId = record.IsDBNull(ColumnIndices.CheckerId) ? null : record.GetString(ColumnIndices.CheckerId),
				Sender = record.IsDBNull(ColumnIndices.Sender) ? null : record.GetString(ColumnIndices.Sender),
				ReceiveTime = record.GetDateTime(ColumnIndices.ReceiveTime),
				ExpireTime = record.GetDateTime(ColumnIndices.ExpireTime),
				Type = (MessageType)record.GetInt32(ColumnIndices.Type),
				IsUnread = record.GetBoolean(ColumnIndices.IsUnread)
			};

			return obj;
		}

		[Trusted] [ContractAnnotation("connection:null => halt")]
		internal static IReadOnlyList<Message> ReadAll([NotNull] IDbConnection connection) {
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));

			using (var command = connection.CreateCommand())
				return ReadAll(command);
		}

		[Trusted] [ContractAnnotation("command:null => halt")]
		internal static IReadOnlyList<Message> ReadAll([NotNull] IDbCommand command) {
			if (command == null)
				throw new ArgumentNullException(nameof(command));

			command.CommandText = $"SELECT * FROM [{TableName}]";

			var result = new List<Message>();
			using (var reader = command.ExecuteReader()) {
				// The reader exposes its columns before the first Read(), so the cache is filled
				// even when the table has no rows.
				EnsureColumnIndices(reader);
				while (reader.Read())
					result.Add(Read(reader));

				return result;
			}
		}

		[Trusted] [ContractAnnotation("connection:null => halt")]
		internal static Message ReadOrDefault([NotNull] IDbConnection connection, Guid id) {
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));

			using (var command = connection.CreateCommand()) {
				command.CommandText = $"SELECT * FROM [{TableName}] WHERE [{nameof(Message.Id)}]=@{nameof(Message.Id)}";
				command.AddParameter(nameof(Message.Id), id);
				// The command created here is explicitly given no transaction.
				command.Transaction = null;

				using (var reader = command.ExecuteReader()) {
					EnsureColumnIndices(reader);
					return reader.Read() ? Read(reader) : null;
				}
			}
		}

		[Trusted] [ContractAnnotation("command:null => halt")]
		internal static Message ReadOrDefault([NotNull] IDbCommand command, Guid id) {
			if (command == null)
				throw new ArgumentNullException(nameof(command));

			command.CommandText = $"SELECT * FROM [{TableName}] WHERE [{nameof(Message.Id)}]=@{nameof(Message.Id)}";
			command.Parameters.Clear();
			command.AddParameter(nameof(Message.Id), id);

			using (var reader = command.ExecuteReader()) {
				EnsureColumnIndices(reader);
				return reader.Read() ? Read(reader) : null;
			}
		}

		[Trusted] [UsedImplicitly]
		[ContractAnnotation("message:null => halt; command:null => halt")]
		internal static int Insert([NotNull] Message message, [NotNull] IDbCommand command) {
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			if (command == null)
				throw new ArgumentNullException(nameof(command));

			command.CommandText = $"INSERT INTO [{TableName}] ([{nameof(Message.Id)}], [{nameof(Message.Text)}], [{nameof(Message.CheckerId)}], [{nameof(Message.Sender)}], [{nameof(Message.ReceiveTime)}], [{nameof(Message.ExpireTime)}], [{nameof(Message.Type)}], [{nameof(Message.IsUnread)}]) VALUES (@{nameof(Message.Id)}, @{nameof(Message.Text)}, @{nameof(Message.CheckerId)}, @{nameof(Message.Sender)}, @{nameof(Message.ReceiveTime)}, @{nameof(Message.ExpireTime)}, @{nameof(Message.Type)}, @{nameof(Message.IsUnread)})";
			command.Parameters.Clear();
			command.AddParameter(nameof(Message.Id), message.Id);
			command.AddParameter(nameof(Message.Text), message.Text ?? (object)DBNull.Value);
			command.AddParameter(nameof(Message.CheckerId), message.CheckerId ?? (object)DBNull.Value);
			command.AddParameter(nameof(Message.Sender), message.Sender ?? (object)DBNull.Value);
			command.AddParameter(nameof(Message.ReceiveTime), message.ReceiveTime);
			command.AddParameter(nameof(Message.ExpireTime), message.ExpireTime);
			command.AddParameter(nameof(Message.Type), (int)message.Type);
			command.AddParameter(nameof(Message.IsUnread), message.IsUnread);

			return command.ExecuteNonQueryChecked();
		}

		[Trusted] [ContractAnnotation("message:null => halt; command:null => halt")]
		internal static int Update([NotNull] Message message, [NotNull] IDbCommand command) {
			if (message == null)
				throw new ArgumentNullException(nameof(message));
			if (command == null)
				throw new ArgumentNullException(nameof(command));

			command.CommandText = $"UPDATE [{TableName}] SET [{nameof(Message.Text)}]=@{nameof(Message.Text)}, [{nameof(Message.CheckerId)}]=@{nameof(Message.CheckerId)}, [{nameof(Message.Sender)}]=@{nameof(Message.Sender)}, [{nameof(Message.ReceiveTime)}]=@{nameof(Message.ReceiveTime)}, [{nameof(Message.ExpireTime)}]=@{nameof(Message.ExpireTime)}, [{nameof(Message.Type)}]=@{nameof(Message.Type)}, [{nameof(Message.IsUnread)}]=@{nameof(Message.IsUnread)} WHERE [{nameof(Message.Id)}]=@{nameof(Message.Id)}";
			command.Parameters.Clear();
			command.AddParameter(nameof(Message.Id), message.Id);
			command.AddParameter(nameof(Message.Text), message.Text ?? (object)DBNull.Value);
			command.AddParameter(nameof(Message.CheckerId), message.CheckerId ?? (object)DBNull.Value);
			command.AddParameter(nameof(Message.Sender), message.Sender ?? (object)DBNull.Value);
			command.AddParameter(nameof(Message.ReceiveTime), message.ReceiveTime);
			command.AddParameter(nameof(Message.ExpireTime), message.ExpireTime);
			command.AddParameter(nameof(Message.Type), (int)message.Type);
			command.AddParameter(nameof(Message.IsUnread), message.IsUnread);

			return command.ExecuteNonQueryChecked();
		}

		[Trusted] [UsedImplicitly]
		[ContractAnnotation("message:null => halt; transaction:null => halt")]
		internal static void UpdateOrInsert([NotNull] Message message, [NotNull] IDbTransaction transaction) {
			if (message == null)
				throw new ArgumentNullException(nameof(message));

			UpdateOrInsert(new[] { message }, transaction);
		}

		[Trusted] [UsedImplicitly]
		[ContractAnnotation("messages:null => halt; transaction:null => halt")]
		internal static void UpdateOrInsert([NotNull] IReadOnlyCollection<Message> messages, [NotNull] IDbTransaction transaction) =>
			UpdateOrInsertAndDelete(messages, Array.Empty<Guid>(), transaction);

		[Trusted] [UsedImplicitly]
		[ContractAnnotation("messages:null => halt; idsToDelete:null => halt; transaction:null => halt")]
		internal static void UpdateOrInsertAndDelete([NotNull] IReadOnlyCollection<Message> messages, [NotNull] IReadOnlyCollection<Guid> idsToDelete, [NotNull] IDbTransaction transaction, [InstantHandle] Action<Message> onUpdate = null) {
			if (messages == null)
				throw new ArgumentNullException(nameof(messages));
			if (idsToDelete == null)
				throw new ArgumentNullException(nameof(idsToDelete));
			if (transaction == null)
				throw new ArgumentNullException(nameof(transaction));

			using (var command = transaction.Connection.CreateCommand()) {
				command.Transaction = transaction;

				foreach (var message in messages) {
					var rowsAffected = Update(message, command);
					// Exactly one matched row counts as an update and is reported to onUpdate. Any
					// other count, such as 0 for a new Id, leads to an insert.
					if (rowsAffected == 1) {
						onUpdate?.Invoke(message);
					} else {
						Insert(message, command);
					}
				}

				foreach (var id in idsToDelete) {
					command.CommandText = $"DELETE FROM [{TableName}] WHERE [{nameof(Message.Id)}]=@{nameof(Message.Id)}";
					command.Parameters.Clear();
					command.AddParameter(nameof(Message.Id), id);
					// The result of each delete is ignored.
					command.ExecuteNonQueryChecked();
				}
			}
		}
	}
}
