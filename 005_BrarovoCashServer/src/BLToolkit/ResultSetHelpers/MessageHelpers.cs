using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.Data;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
	/// <summary>
	/// Static helpers that map the Messages table to Message objects through TableDirect cursors
	/// and primary-key seeks; column ordinals are cached once per process.
	/// </summary>
	internal static class MessageHelpers
	{
		#region Constants

		public const string TableName = "Messages";

		/// <summary>
		/// Имя индекса с первичным ключом
		/// </summary>
		public const string PkIndexName = "PK_Messages";

		#endregion

		#region ColumnIndices

		/// <summary>
		/// Ordinals are looked up by column name, so a renamed or missing column throws from
		/// GetOrdinal on the first cursor opened.
		/// </summary>
		internal class ColumnIndicesContainer
		{
			public readonly int Id;
			public readonly int Text;
			public readonly int CheckerId;
			public readonly int Sender;
			public readonly int ReceiveTime;
			public readonly int ExpireTime;
			public readonly int Type;
			public readonly int IsUnread;

			public ColumnIndicesContainer(IDataRecord resultSet)
			{
				Id = resultSet.GetOrdinal("Id");
				Text = resultSet.GetOrdinal("Text");
				CheckerId = resultSet.GetOrdinal("CheckerId");
				Sender = resultSet.GetOrdinal("Sender");
				ReceiveTime = resultSet.GetOrdinal("ReceiveTime");
				ExpireTime = resultSet.GetOrdinal("ExpireTime");
				Type = resultSet.GetOrdinal("Type");
				IsUnread = resultSet.GetOrdinal("IsUnread");
			}
		}

		/// <summary>
		/// Filled by the first cursor that calls EnsureColumnIndices and never reset afterwards;
		/// every later cursor is assumed to have the same column order.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;

		/// <summary>
		/// Контейнер с номерами колонок в <see cref="IDataRecord"/>, возвращенных из методов этого класса, возвращающих селектный курсор (наборы записей).
		/// </summary>
		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				// Read, Insert and Update all depend on this, so they throw unless some cursor has
				// already passed through EnsureColumnIndices.
				if (columnIndices == null)
				{
					throw new InvalidOperationException("Column indices for Message haven't been initialized yet.");
				}
				return columnIndices;
			}
		}

		/// <summary>
		/// Only the first call does any work. The check and the assignment are not locked, so two
		/// threads racing here can each build a container, and both containers hold the same
		/// ordinals.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord resultSet)
		{
			if (columnIndices != null)
			{
				return;
			}

			columnIndices = new ColumnIndicesContainer(resultSet);
		}

		#endregion

		#region Read functions

		/// <summary>
		/// The record must already be positioned on a row. A null Text, Sender or time column
		/// throws, since only CheckerId is checked for DBNull.
		/// </summary>
		public static Message Read(IDataRecord record)
		{
			if (record == null)
			{
				throw new ArgumentNullException("record");
			}

			return new Message
			{
				Id = record.GetGuid(ColumnIndices.Id),
				Text = record.GetString(ColumnIndices.Text),
				CheckerId = record.IsDBNull(ColumnIndices.CheckerId) ? null : record.GetString(ColumnIndices.CheckerId),
				Sender = record.GetString(ColumnIndices.Sender),
				ReceiveTime = record.GetDateTime(ColumnIndices.ReceiveTime),
				ExpireTime = record.GetDateTime(ColumnIndices.ExpireTime),
				Type = (Services.Data.MessageType)record.GetInt32(ColumnIndices.Type),
				IsUnread = record.GetBoolean(ColumnIndices.IsUnread)
			};
		}

		/// <summary>
		/// Вернуть все записи в таблице.
		/// </summary>
		/// <param name="connection">Соединение с БД (т.к. транзакция в команде не указывается, транзакция не обязательна).</param>
		/// <returns>Коллекция объектов.</returns>
		public static IReadOnlyList<Message> ReadAll(SqlCeConnection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}

			using (var command = connection.CreateCommand())
			{
				return ReadAll(command);
			}
		}

		/// <summary>
		/// Вернуть все записи в таблице.
		/// </summary>
		/// <param name="command">Команда влючает в себя соединение с БД и транзакцию (может быть равна null).</param>
		/// <returns>Коллекция объектов.</returns>
		public static IReadOnlyList<Message> ReadAll(SqlCeCommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			command.CommandType = CommandType.TableDirect;
			command.CommandText = MessageHelpers.TableName;

			var result = new List<Message>();

			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
			{
				MessageHelpers.EnsureColumnIndices(resultSet);

				while (resultSet.Read())
				{
					result.Add(Read(resultSet));
				}
			}

			return result;
		}

		/// <summary>
		/// Вернуть запись в таблице по первичному ключу или null, если запись не найдена.
		/// </summary>
		/// <param name="connection">Соединение с БД.</param>
		/// <param name="id">Первичный ключ id.</param>
		/// <returns>Объект записи или null.</returns>
		public static Message ReadOrDefault(SqlCeConnection connection, Guid id)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}

			// The cursor is opened on the primary-key index because Seek only works on a
			// TableDirect command that names an index.
			using (var command = new SqlCeCommand(MessageHelpers.TableName, connection)
			{
				CommandType = CommandType.TableDirect,
				IndexName = MessageHelpers.PkIndexName,
				Transaction = null
			})
			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
			{
				MessageHelpers.EnsureColumnIndices(resultSet);
				// The id is the whole key of PK_Messages, so FirstEqual lands on at most one row.
				if (!resultSet.Seek(DbSeekOptions.FirstEqual, id))
				{
					return null;
				}

				// Seek only positions the cursor; Read has to follow before the row's values can
				// be read.
				resultSet.Read();

				return Read(resultSet);
			}
		}

		#endregion

		#region Insert, Update functions

		/// <summary>
		/// Добавить запись в таблицу.
		/// </summary>
		/// <param name="message">Объект, хранящий в себе информацию о записи.</param>
		/// <param name="resultSet">SELECT-курсор по таблице (можно использовать для быстрой добавки записей), например, 
		/// ExecuteResultSet(ResultSetOptions.Updatable), разумеется курсор должен гарантированно закрываться после вызова этой функции.</param>
		public static void Insert(Message message, SqlCeResultSet resultSet)
		{
			if (message == null)
			{
				throw new ArgumentNullException("message");
			}

			if (resultSet == null)
			{
				throw new ArgumentNullException("resultSet");
			}

			// CreateRecord gives a record with this cursor's column layout, so it has to come from
			// the same table the cached ordinals came from.
			var resultSetRecord = resultSet.CreateRecord();

			resultSetRecord.SetGuid(ColumnIndices.Id, message.Id);
			resultSetRecord.SetString(ColumnIndices.Text, message.Text);
			if (message.CheckerId != null)
			{
				resultSetRecord.SetString(ColumnIndices.CheckerId, message.CheckerId);
			}
			else
			{
				// A null CheckerId writes the column default, not an explicit value.
				resultSetRecord.SetDefault(ColumnIndices.CheckerId);
			}
			resultSetRecord.SetString(ColumnIndices.Sender, message.Sender);
			resultSetRecord.SetDateTime(ColumnIndices.ReceiveTime, message.ReceiveTime);
			resultSetRecord.SetDateTime(ColumnIndices.ExpireTime, message.ExpireTime);
			resultSetRecord.SetInt32(ColumnIndices.Type, (int)message.Type);
			resultSetRecord.SetBoolean(ColumnIndices.IsUnread, message.IsUnread);

			// InsertChecked fails when the key already exists, so callers seek first and route
			// existing ids to Update.
			resultSet.InsertChecked(resultSetRecord);
		}

		/// <summary>
		/// Обновить запись в таблице.
		/// </summary>
		/// <param name="message">Объект, хранящий в себе информацию о записи.</param>
		/// <param name="record">SELECT-курсор по таблице, например, ExecuteResultSet(ResultSetOptions.Updatable), record должен быть установлен в нужную запись.</param>
		public static void Update(Message message, SqlCeResultSet record) 
		{
			if (message == null)
			{
				throw new ArgumentNullException("message");
			}

			if (record == null)
			{
				throw new ArgumentNullException("record");
			}

			// The cursor is expected to have just been positioned by Seek. Read makes that row
			// current so the setters below change it. Id is left alone because it is the seek key.
			record.Read();

			record.SetString(ColumnIndices.Text, message.Text);
			if (message.CheckerId != null)
			{
				record.SetString(ColumnIndices.CheckerId, message.CheckerId);
			}
			else
			{
				record.SetDefault(ColumnIndices.CheckerId);
			}
			record.SetString(ColumnIndices.Sender, message.Sender);
			record.SetDateTime(ColumnIndices.ReceiveTime, message.ReceiveTime);
			record.SetDateTime(ColumnIndices.ExpireTime, message.ExpireTime);
			record.SetInt32(ColumnIndices.Type, (int)message.Type);
			record.SetBoolean(ColumnIndices.IsUnread, message.IsUnread);

			// UpdateChecked writes the row back through the updatable cursor; a cursor opened
			// read-only fails here.
			record.UpdateChecked();
		}

		/// <summary>
		/// Обновить или добавить в таблицу.
		/// </summary>
		/// <param name="message">Объект, хранящий в себе информацию о записи.</param>
		/// <param name="transaction">Транзакция в БД.</param>
		public static void UpdateOrInsert(Message message, SqlCeTransaction transaction)
		{
			if (message == null)
			{
				throw new ArgumentNullException("message");
			}

			UpdateOrInsert(new[] { message }, transaction);
		}

		/// <summary>
		/// Обновить или добавить набор записей в таблицу.
		/// </summary>
		/// <param name="messages">Список, содержащий записи.</param>
		/// <param name="transaction">Транзакция в БД.</param>
		public static void UpdateOrInsert(IReadOnlyCollection<Message> messages, SqlCeTransaction transaction)
		{
			// An empty delete list makes this the same pass as UpdateOrInsertAndDelete, so both
			// paths share one cursor.
			UpdateOrInsertAndDelete(messages, Array.Empty<Guid>(), transaction);
		}

		/// <summary>
		/// Обновить или вставить и удалить записи в таблице.
		/// </summary>
		/// <param name="messages">Список, содержащий добавляемые/обновляемые записи.</param>
		/// <param name="idsToDelete">Идентификаторы удаляемых записей.</param>
		/// <param name="transaction">Транзакция в БД.</param>
		/// <param name="onUpdate">Действие, выполняющееся после обновления записи в БД.</param>
		public static void UpdateOrInsertAndDelete(
			IReadOnlyCollection<Message> messages,
			IReadOnlyCollection<Guid> idsToDelete,
			SqlCeTransaction transaction,
			Action<Message> onUpdate = null)
		{
			if (messages == null)
			{
				throw new ArgumentNullException("messages");
			}
			if (idsToDelete == null)
			{
				throw new ArgumentNullException(nameof(idsToDelete));
			}
			if (transaction == null)
			{
				throw new ArgumentNullException("transaction");
			}

			// The command is bound to the caller's transaction, so every insert, update and delete
			// here commits or rolls back together with it.
			using (var command = new SqlCeCommand(MessageHelpers.TableName, (SqlCeConnection)transaction.Connection, transaction)
			{
				CommandType = CommandType.TableDirect,
				IndexName = MessageHelpers.PkIndexName
			})
			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
			{
				MessageHelpers.EnsureColumnIndices(resultSet);

				// update or insert
				foreach (var message in messages)
				{
					// Each item is looked up by its own key. A hit updates the row and runs
					// onUpdate; a miss inserts, and onUpdate is not called for inserts.
					if (resultSet.Seek(DbSeekOptions.FirstEqual, message.Id))
					{
						MessageHelpers.Update(message, resultSet);
						if (onUpdate != null)
						{
							onUpdate(message);
						}
					}
					else
					{
						MessageHelpers.Insert(message, resultSet);
					}
				}

				// delete
				foreach (var objectId in idsToDelete)
				{
					// Ids that are not found are skipped silently, so deleting a missing or
					// duplicated id is not an error.
					if (resultSet.Seek(DbSeekOptions.FirstEqual, objectId))
					{
						resultSet.Read();
						resultSet.Delete();
					}
				}
			}
		}

		#endregion
	}
}
