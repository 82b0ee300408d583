using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers {
	/// <summary>
	/// AdoNet helpers for таблица_простых_модификаторов
	/// </summary>
	internal static class SimpleModifiersTableItemHelpers {
		/// <summary>
		/// Имя таблицы, соответствующей данной сущности
		/// </summary>
		public const string TableName = "SimpleModifiers";
		/// <summary>
		/// Имя первичного индекса (сформированного по первичному ключу) данной таблицы
		/// </summary>
		public const string PkIndexName = "PK_SimpleModifiers";

		/// <summary>
		/// Индексы столбцов таблицы <see cref="TableName"/>
		/// </summary>
		internal class ColumnIndicesContainer {
			/// <summary>
			/// Индекс столбца 'ProductId'
			/// </summary>
			[CLSCompliant(false)]
			public readonly int ProductId;
			/// <summary>
			/// Индекс столбца 'ModifierProductId'
			/// </summary>
			[CLSCompliant(false)]
			public readonly int ModifierProductId;
			/// <summary>
			/// Индекс столбца 'MinimumAmount'
			/// </summary>
			[CLSCompliant(false)]
			public readonly int MinimumAmount;
			/// <summary>
			/// Индекс столбца 'MaximumAmount'
			/// </summary>
			[CLSCompliant(false)]
			public readonly int MaximumAmount;
			/// <summary>
			/// Индекс столбца 'FreeOfChargeAmount'
			/// </summary>
			[CLSCompliant(false)]
			public readonly int FreeOfChargeAmount;
			/// <summary>
			/// Индекс столбца 'DefaultAmount'
			/// </summary>
			[CLSCompliant(false)]
			public readonly int DefaultAmount;
			/// <summary>
			/// Индекс столбца 'Rank'
			/// </summary>
			[CLSCompliant(false)]
			public readonly int Rank;
			/// <summary>
			/// Индекс столбца 'IsSplittable'
			/// </summary>
			[CLSCompliant(false)]
			public readonly int IsSplittable;

			[CLSCompliant(false)]
			public ColumnIndicesContainer(IDataRecord record) {
				// Ordinals are looked up by name once, so the column order of "SELECT *" does not
				// matter, and a missing column throws.
				ProductId = record.GetOrdinal("ProductId");
				ModifierProductId = record.GetOrdinal("ModifierProductId");
				MinimumAmount = record.GetOrdinal("MinimumAmount");
				MaximumAmount = record.GetOrdinal("MaximumAmount");
				FreeOfChargeAmount = record.GetOrdinal("FreeOfChargeAmount");
				DefaultAmount = record.GetOrdinal("DefaultAmount");
				Rank = record.GetOrdinal("Rank");
				IsSplittable = record.GetOrdinal("IsSplittable");
			}
		}
		/// <summary>
		/// Shared by all readers of SimpleModifiers. The first reader sets it and later ones reuse
		/// it.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;
		/// <summary>
		/// Индексы столбцов таблицы <see cref="TableName"/>
		/// </summary>
		[CLSCompliant(false)]
		public static ColumnIndicesContainer ColumnIndices {
			get {
				// Read cannot run until EnsureColumnIndices has been called, and ReadAll calls it
				// before reading.
				if (columnIndices == null) {
					throw new InvalidOperationException("Column indices for SimpleModifiersTableItem haven't been initialized yet.");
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
			// Later calls keep the first ordinals and ignore the record passed in.
			if (columnIndices != null) {
				return;
			}
			columnIndices = new ColumnIndicesContainer(record);
		}

		/// <summary>
		/// Извлечь из <see cref="IDataRecord"/> данные сущности
		/// </summary>
		/// <param name="record"><see cref="IDataRecord"/>, представляющий одну строку</param>
		/// <returns>Экземпляр класса <see cref="SimpleModifiersTableItem"/></returns>
		[CLSCompliant(false)]
		public static SimpleModifiersTableItem Read(IDataRecord record) {
			if (record == null) {
				throw new ArgumentNullException("record");
			}

			// Every column is read with no NULL check, so a NULL in any of them makes Read throw.
			return new SimpleModifiersTableItem {
				ProductId = record.GetGuid(ColumnIndices.ProductId),
				ModifierProductId = record.GetGuid(ColumnIndices.ModifierProductId),
				MinimumAmount = record.GetInt32(ColumnIndices.MinimumAmount),
				MaximumAmount = record.GetInt32(ColumnIndices.MaximumAmount),
				FreeOfChargeAmount = record.GetInt32(ColumnIndices.FreeOfChargeAmount),
				DefaultAmount = record.GetInt32(ColumnIndices.DefaultAmount),
				Rank = record.GetInt32(ColumnIndices.Rank),
				IsSplittable = record.GetBoolean(ColumnIndices.IsSplittable)
			};
		}

		/// <summary>
		/// Получить существующие сущности из таблицы
		/// </summary>
		/// <param name="connection">Соединение с БД</param>
		/// <returns>Список десериализованных экземпляров класса <see cref="SimpleModifiersTableItem"/></returns>
		[CLSCompliant(false)]
		public static IReadOnlyList<SimpleModifiersTableItem> ReadAll(IDbConnection connection) {
			if (connection == null) {
				throw new ArgumentNullException("connection");
			}

			// The command is disposed after the whole table is copied into the list.
			using (var command = connection.CreateCommand()) {
				return ReadAll(command);
			}
		}

		/// <summary>
		/// Получить существующие сущности из таблицы
		/// </summary>
		/// <param name="command">Команда БД</param>
		/// <returns>Список десериализованных экземпляров класса <see cref="SimpleModifiersTableItem"/></returns>
		[CLSCompliant(false)]
		public static IReadOnlyList<SimpleModifiersTableItem> ReadAll(IDbCommand command) {
			if (command == null) {
				throw new ArgumentNullException("command");
			}

			// The read runs with no transaction attached.
			command.Transaction = null;
			command.CommandText = "SELECT * FROM [SimpleModifiers]";
			var result = new List<SimpleModifiersTableItem>();
			using (var reader = command.ExecuteReader()) {
				EnsureColumnIndices(reader);
				while (reader.Read()) {
					// An empty table gives an empty list.
					result.Add(Read(reader));
				}
			}

			return result;
		}

		/// <summary>
		/// Добавить в таблицу запись с данными сущности
		/// </summary>
		/// <param name="simpleModifiersTableItem">Сохраняемый экземпляр <see cref="SimpleModifiersTableItem"/></param>
		/// <param name="productId">Id продукта</param>
		/// <param name="command">Команда БД</param>
		/// <returns>Количество записанных строк</returns>
		[CLSCompliant(false)]
		public static int Insert(SimpleModifiersTableItem simpleModifiersTableItem, Guid productId, IDbCommand command) {
			if (simpleModifiersTableItem == null) {
				throw new ArgumentNullException("simpleModifiersTableItem");
			}
			if (command == null) {
				throw new ArgumentNullException("command");
			}

			// The column list and parameter names must match each other and Read.
			command.CommandText = "INSERT INTO [SimpleModifiers] ([ProductId], [ModifierProductId], [MinimumAmount], [MaximumAmount], [FreeOfChargeAmount], [DefaultAmount], [Rank], [IsSplittable]) VALUES (@ProductId, @ModifierProductId, @MinimumAmount, @MaximumAmount, @FreeOfChargeAmount, @DefaultAmount, @Rank, @IsSplittable)";
			command.Parameters.Clear();
			// ProductId comes from the productId argument, not from the item's own ProductId, so
			// the caller decides which product the row belongs to.
			command.AddParameter("ProductId", productId);
			command.AddParameter("ModifierProductId", simpleModifiersTableItem.ModifierProductId);
			command.AddParameter("MinimumAmount", simpleModifiersTableItem.MinimumAmount);
			command.AddParameter("MaximumAmount", simpleModifiersTableItem.MaximumAmount);
			command.AddParameter("FreeOfChargeAmount", simpleModifiersTableItem.FreeOfChargeAmount);
			command.AddParameter("DefaultAmount", simpleModifiersTableItem.DefaultAmount);
			command.AddParameter("Rank", simpleModifiersTableItem.Rank);
			command.AddParameter("IsSplittable", simpleModifiersTableItem.IsSplittable);
			return command.ExecuteNonQueryChecked();
		}
		/// <summary>
		/// Обновить запись в таблице данными сущности
		/// </summary>
		/// <param name="simpleModifiersTableItem">Сохраняемый экземпляр <see cref="SimpleModifiersTableItem"/></param>
		/// <param name="command">Команда БД</param>
		/// <returns>Количество записанных строк</returns>
		[CLSCompliant(false)]
		public static int Update(SimpleModifiersTableItem simpleModifiersTableItem, IDbCommand command) {
			if (simpleModifiersTableItem == null) {
				throw new ArgumentNullException("simpleModifiersTableItem");
			}
			if (command == null) {
				throw new ArgumentNullException("command");
			}

			command.CommandText = "UPDATE [SimpleModifiers] SET [ModifierProductId]=@ModifierProductId, [MinimumAmount]=@MinimumAmount, [MaximumAmount]=@MaximumAmount, [FreeOfChargeAmount]=@FreeOfChargeAmount, [DefaultAmount]=@DefaultAmount, [Rank]=@Rank, [IsSplittable]=@IsSplittable WHERE [ProductId]=@ProductId AND [ModifierProductId]=@ModifierProductId";
			// Clears any parameters left from an earlier statement on this command.
			command.Parameters.Clear();
			command.AddParameter("ProductId", simpleModifiersTableItem.ProductId);
			command.AddParameter("ModifierProductId", simpleModifiersTableItem.ModifierProductId);
			command.AddParameter("MinimumAmount", simpleModifiersTableItem.MinimumAmount);
			command.AddParameter("MaximumAmount", simpleModifiersTableItem.MaximumAmount);
			command.AddParameter("FreeOfChargeAmount", simpleModifiersTableItem.FreeOfChargeAmount);
			command.AddParameter("DefaultAmount", simpleModifiersTableItem.DefaultAmount);
			command.AddParameter("Rank", simpleModifiersTableItem.Rank);
			command.AddParameter("IsSplittable", simpleModifiersTableItem.IsSplittable);
			return command.ExecuteNonQueryChecked();
		}
	}
}
