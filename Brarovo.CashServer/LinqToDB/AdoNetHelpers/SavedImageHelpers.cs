using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.LinqToDB.DataAccessors;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers {
	/// <summary>
	/// AdoNet helpers for сохраненное_изображение
	/// </summary>
	internal static class SavedImageHelpers {
		/// <summary>
		/// Имя таблицы, соответствующей данной сущности
		/// </summary>
		public const string TableName = "Images";
		/// <summary>
		/// Имя первичного индекса (сформированного по первичному ключу) данной таблицы
		/// </summary>
		public const string PkIndexName = "PK_Images";

		/// <summary>
		/// Индексы столбцов таблицы <see cref="TableName"/>
		/// </summary>
		internal class ColumnIndicesContainer {
			/// <summary>
			/// Индекс столбца 'Id'
			/// </summary>
			[CLSCompliant(false)]
			public readonly int Id;
			/// <summary>
			/// Индекс столбца 'Image'
			/// </summary>
			[CLSCompliant(false)]
			public readonly int Image;

			[CLSCompliant(false)]
			public ColumnIndicesContainer(IDataRecord record) {
				// Resolves ordinals by name once, so the column order of "SELECT *" does not
				// matter.
				Id = record.GetOrdinal("Id");
				Image = record.GetOrdinal("Image");
			}
		}
		/// <summary>
		/// Set once by the first reader and never reset. Every later reader of Images reuses these
		/// ordinals.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;
		/// <summary>
		/// Индексы столбцов таблицы <see cref="TableName"/>
		/// </summary>
		[CLSCompliant(false)]
		public static ColumnIndicesContainer ColumnIndices {
			get {
				// EnsureColumnIndices must have run before Read, and the read methods here always
				// call it first.
				if (columnIndices == null) {
					throw new InvalidOperationException("Column indices for SavedImage haven't been initialized yet.");
				}
				return columnIndices;
			}
		}
		/// <summary>
		/// Инициализировать индексы по столбцам таблицы таблицы <see cref="TableName"/>
		/// </summary>
		/// <param name="record"><see cref="IDataRecord"/>, представляющий одну строку</param>
		[CLSCompliant(false)]
		internal static void EnsureColumnIndices(IDataRecord record) {
			// Only the first record decides the ordinals; later calls return at once.
			if (columnIndices != null) {
				return;
			}
			columnIndices = new ColumnIndicesContainer(record);
		}

		/// <summary>
		/// Извлечь из <see cref="IDataRecord"/> данные сущности
		/// </summary>
		/// <param name="record"><see cref="IDataRecord"/>, представляющий одну строку</param>
		/// <returns>Экземпляр класса <see cref="SavedImage"/></returns>
		[CLSCompliant(false)]
		public static SavedImage Read(IDataRecord record) {
			if (record == null) {
				throw new ArgumentNullException("record");
			}

			// A NULL Image becomes a null array. Otherwise the value from GetValue is cast to
			// byte[], so the column has to hold binary data.
			return new SavedImage {
				Id = record.GetGuid(ColumnIndices.Id),
				Image = record.IsDBNull(ColumnIndices.Image) ? null : (byte[])record.GetValue(ColumnIndices.Image)
			};
		}

		/// <summary>
		/// Получить существующие сущности из таблицы
		/// </summary>
		/// <param name="connection">Соединение с БД</param>
		/// <returns>Список десериализованных экземпляров класса <see cref="SavedImage"/></returns>
		[CLSCompliant(false)]
		public static IReadOnlyList<SavedImage> ReadAll(IDbConnection connection) {
			if (connection == null) {
				throw new ArgumentNullException("connection");
			}

			// The command is disposed after all rows are copied into the list.
			using (var command = connection.CreateCommand()) {
				return ReadAll(command);
			}
		}

		/// <summary>
		/// Получить существующие сущности из таблицы
		/// </summary>
		/// <param name="command">Команда БД</param>
		/// <returns>Список десериализованных экземпляров класса <see cref="SavedImage"/></returns>
		[CLSCompliant(false)]
		public static IReadOnlyList<SavedImage> ReadAll(IDbCommand command) {
			if (command == null) {
				throw new ArgumentNullException("command");
			}

			// The read runs with no transaction, whatever the command held before.
			command.Transaction = null;
			command.CommandText = "SELECT * FROM [Images]";
			var result = new List<SavedImage>();
			using (var reader = command.ExecuteReader()) {
				EnsureColumnIndices(reader);
				while (reader.Read()) {
					result.Add(Read(reader));
				}
			}

			return result;
		}

		/// <summary>
		/// Получить экземпляр класса <see cref="SavedImage"/> по ключу и десериализовать его, либо задать значение по умолчанию
		/// </summary>
		/// <param name="connection">Соединение с БД</param>
		/// <param name="id">Ключ</param>
		/// <returns>Экземпляр класса <see cref="SavedImage"/> или <c>null</c>, если сущности с таким ключом нет</returns>
		[CLSCompliant(false)]
		public static SavedImage ReadOrDefault(IDbConnection connection, Guid id) {
			if (connection == null) {
				throw new ArgumentNullException("connection");
			}

			// A new command starts with no parameters, so nothing needs clearing before binding
			// @Id.
			using (var command = connection.CreateCommand()) {
				command.CommandText = "SELECT * FROM [Images] WHERE [Id]=@Id";
				command.AddParameter("Id", id);
				command.Transaction = null;
				using (var reader = command.ExecuteReader()) {
					EnsureColumnIndices(reader);
					if (reader.Read()) {
						return Read(reader);
					}
					return null;
				}
			}
		}
		/// <summary>
		/// Получить экземпляр класса <see cref="SavedImage"/> по ключу и десериализовать его, либо задать значение по умолчанию
		/// </summary>
		/// <param name="command">Команда БД</param>
		/// <param name="id">Ключ</param>
		/// <returns>Экземпляр класса <see cref="SavedImage"/> или <c>null</c>, если сущности с таким ключом нет</returns>
		[CLSCompliant(false)]
		public static SavedImage ReadOrDefault(IDbCommand command, Guid id) {
			if (command == null) {
				throw new ArgumentNullException("command");
			}

			command.CommandText = "SELECT * FROM [Images] WHERE [Id]=@Id";
			// A reused command may still hold parameters, so they are cleared before binding @Id.
			command.Parameters.Clear();
			command.AddParameter("Id", id);
			command.Transaction = null;
			using (var reader = command.ExecuteReader()) {
				EnsureColumnIndices(reader);
				// Id is the key, so there is at most one row; a missing row gives null.
				if (reader.Read()) {
					return Read(reader);
				}
				return null;
			}
		}

		/// <summary>
		/// Добавить в таблицу запись с данными сущности
		/// </summary>
		/// <param name="savedImage">Сохраняемый экземпляр <see cref="SavedImage"/></param>
		/// <param name="command">Команда БД</param>
		/// <returns>Количество записанных строк</returns>
		[CLSCompliant(false)]
		public static int Insert(SavedImage savedImage, IDbCommand command) {
			if (savedImage == null) {
				throw new ArgumentNullException("savedImage");
			}
			if (command == null) {
				throw new ArgumentNullException("command");
			}

			// Inserting an Id that already exists breaks PK_Images.
			command.CommandText = "INSERT INTO [Images] ([Id], [Image]) VALUES (@Id, @Image)";
			// Cleared because the upsert runs Update and then Insert on one command.
			command.Parameters.Clear();
			command.AddParameter("Id", savedImage.Id);
			command.AddParameter("Image", savedImage.Image);
			return command.ExecuteNonQueryChecked();
		}
		/// <summary>
		/// Обновить запись в таблице данными сущности
		/// </summary>
		/// <param name="savedImage">Сохраняемый экземпляр <see cref="SavedImage"/></param>
		/// <param name="command">Команда БД</param>
		/// <returns>Количество записанных строк</returns>
		[CLSCompliant(false)]
		public static int Update(SavedImage savedImage, IDbCommand command) {
			if (savedImage == null) {
				throw new ArgumentNullException("savedImage");
			}
			if (command == null) {
				throw new ArgumentNullException("command");
			}

			// Only Image changes. The result is the affected row count, which is 0 when the Id is
			// absent.
			command.CommandText = "UPDATE [Images] SET [Image]=@Image WHERE [Id]=@Id";
			command.Parameters.Clear();
			command.AddParameter("Id", savedImage.Id);
			command.AddParameter("Image", savedImage.Image);
			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Добавить или обновить в таблице данными сущностей. Удалить записи в таблице по ключам
		/// </summary>
		/// <param name="savedImage">Сохраняемый экземпляр <see cref="SavedImage"/></param>
		/// <param name="transaction">Транзакция БД</param>
		[CLSCompliant(false)]
		public static void UpdateOrInsert(SavedImage savedImage, IDbTransaction transaction) {
			if (savedImage == null) {
				throw new ArgumentNullException("savedImage");
			}
			// The image is wrapped in a one-item array, and nothing is deleted.
			UpdateOrInsert(new [] { savedImage }, transaction);
		}
		/// <summary>
		/// Добавить или обновить в таблице данными сущностей. Удалить записи в таблице по ключам
		/// </summary>
		/// <param name="savedImages">Коллекция сущностей, которые необходимо обновить в таблице</param>
		/// <param name="transaction">Транзакция БД</param>
		[CLSCompliant(false)]
		public static void UpdateOrInsert(IReadOnlyCollection<SavedImage> savedImages, IDbTransaction transaction) {
			UpdateOrInsertAndDelete(savedImages, Array.Empty<Guid>(), transaction);
		}
		/// <summary>
		/// Добавить или обновить в таблице данными сущностей. Удалить записи в таблице по ключам
		/// </summary>
		/// <param name="savedImages">Коллекция сущностей, которые необходимо обновить в таблице</param>
		/// <param name="idsToDelete">Коллекция ключей, записи с которыми необходимо удалить из таблицы</param>
		/// <param name="transaction">Транзакция БД</param>
		/// <param name="onUpdate">Действие, выполняемое при обновлении сущности</param>
		[CLSCompliant(false)]
		public static void UpdateOrInsertAndDelete(IReadOnlyCollection<SavedImage> savedImages, IReadOnlyCollection<Guid> idsToDelete, IDbTransaction transaction, Action<SavedImage> onUpdate = null) {
			if (savedImages == null) {
				throw new ArgumentNullException("savedImages");
			}
			if (idsToDelete == null) {
				throw new ArgumentNullException("idsToDelete");
			}
			if (transaction == null) {
				throw new ArgumentNullException("transaction");
			}

			// Every statement runs on one command inside the caller's transaction, and the caller
			// commits.
			using (var command = transaction.Connection.CreateCommand()) {
				command.Transaction = transaction;
				foreach (var savedImage in savedImages) {
					// The upsert tries Update first. One affected row means the row existed and
					// onUpdate runs; otherwise Insert adds it.
					if (Update(savedImage, command) == 1) {
						if (onUpdate != null) {
							onUpdate(savedImage);
						}
						continue;
					}
					Insert(savedImage, command);
				}

				// Deletes follow all saves, so an Id both saved and listed here ends up deleted.
				foreach (var id in idsToDelete) {
					command.CommandText = "DELETE FROM [Images] WHERE [Id]=@Id";
					command.Parameters.Clear();
					command.AddParameter("Id", id);
					command.ExecuteNonQueryChecked();
				}
			}
		}
	}
}
