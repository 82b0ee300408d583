using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
	/// <summary>
	/// Static helpers for ModifierSchemaAdditions rows. Rows are grouped under a ProductId and are
	/// matched to the item list by position, not by a key of their own.
	/// </summary>
	internal static class ModifierSchemaAdditionsTableItemHelpers
	{
		#region Constants

		public const string TableName = "ModifierSchemaAdditions";

		/// <summary>
		/// Имя индекса с первичным ключом
		/// </summary>
		public const string PkIndexName = "PK_ModifierSchemaAdditions";

		#endregion

		#region ColumnIndices

		internal class ColumnIndicesContainer
		{
			public readonly int ProductId;
			public readonly int ModifierProductGroupId;
			public readonly int ModifierProductId;
			public readonly int FreeOfChargeAmount;
			public readonly int DefaultAmount;
			public readonly int MinimumAmount;
			public readonly int MaximumAmount;

			public ColumnIndicesContainer(IDataRecord resultSet)
			{
				ProductId = resultSet.GetOrdinal("ProductId");
				ModifierProductGroupId = resultSet.GetOrdinal("ModifierProductGroupId");
				ModifierProductId = resultSet.GetOrdinal("ModifierProductId");
				FreeOfChargeAmount = resultSet.GetOrdinal("FreeOfChargeAmount");
				DefaultAmount = resultSet.GetOrdinal("DefaultAmount");
				MinimumAmount = resultSet.GetOrdinal("MinimumAmount");
				MaximumAmount = resultSet.GetOrdinal("MaximumAmount");
			}
		}

		/// <summary>
		/// Set once by the first cursor that calls EnsureColumnIndices; later cursors are assumed
		/// to share the same column order.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;

		/// <summary>
		/// Контейнер с номерами колонок в <see cref="IDataRecord"/>, возвращенных из методов этого класса, возвращающих селектный курсор (наборы записей).
		/// </summary>
		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				if (columnIndices == null)
				{
					// Reached when Read, Insert or Update run before any cursor has gone through
					// EnsureColumnIndices.
					throw new InvalidOperationException("Column indices for ModifierSchemaAdditionsTableItem haven't been initialized yet.");
				}
				return columnIndices;
			}
		}

		/// <summary>
		/// Only the first call builds the container, and it is not locked.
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

		public static ModifierSchemaAdditionsTableItem Read(IDataRecord record)
		{
			if (record == null)
			{
				throw new ArgumentNullException("record");
			}

			return new ModifierSchemaAdditionsTableItem
			{
				ProductId = record.GetGuid(
					ColumnIndices.ProductId),
				ModifierProductGroupId = record.GetGuid(
					ColumnIndices.ModifierProductGroupId),
				ModifierProductId = record.GetGuid(
					ColumnIndices.ModifierProductId),
				FreeOfChargeAmount = record.GetInt32(
					ColumnIndices.FreeOfChargeAmount),
				DefaultAmount = record.GetInt32(
					ColumnIndices.DefaultAmount),
				MinimumAmount = record.IsDBNull(ColumnIndices.MinimumAmount) ? (int?)null : record.GetInt32(
					ColumnIndices.MinimumAmount),
				MaximumAmount = record.IsDBNull(ColumnIndices.MaximumAmount) ? (int?)null : record.GetInt32(
					ColumnIndices.MaximumAmount)
			};
		}

		/// <summary>
		/// Вернуть все записи в таблице.
		/// </summary>
		/// <param name="connection">Соединение с БД (т.к. транзакция в команде не указывается, транзакция не обязательна).</param>
		/// <returns>Коллекция объектов.</returns>
		public static IReadOnlyList<ModifierSchemaAdditionsTableItem> ReadAll(SqlCeConnection connection)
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
		public static IReadOnlyList<ModifierSchemaAdditionsTableItem> ReadAll(SqlCeCommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			command.CommandType = CommandType.TableDirect;
			command.CommandText = ModifierSchemaAdditionsTableItemHelpers.TableName;

			var result = new List<ModifierSchemaAdditionsTableItem>();
			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
			{
				ModifierSchemaAdditionsTableItemHelpers.EnsureColumnIndices(resultSet);

				while (resultSet.Read())
				{
					result.Add(Read(resultSet));
				}
			}

			return result;
		}

		#endregion

		#region Insert, Update functions

		/// <summary>
		/// Добавить запись в таблицу.
		/// </summary>
		/// <param name="modifierSchemaAdditionsTableItem">Объект, хранящий в себе информацию о записи.</param>
		/// <param name="productId">Первый компонент составного первичного ключа (ProductId) (участвует в установке значения первичного ключа).</param>
		/// <param name="resultSet">SELECT-курсор по таблице (можно использовать для быстрой добавки записей), например, 
		/// ExecuteResultSet(ResultSetOptions.Updatable), разумеется курсор должен гарантированно закрываться после вызова этой функции.</param>
		public static void Insert(ModifierSchemaAdditionsTableItem modifierSchemaAdditionsTableItem,
			Guid productId,
			SqlCeResultSet resultSet)
		{
			if (modifierSchemaAdditionsTableItem == null)
			{
				throw new ArgumentNullException("modifierSchemaAdditionsTableItem");
			}

			if (resultSet == null)
			{
				throw new ArgumentNullException("resultSet");
			}

			var resultSetRecord = resultSet.CreateRecord();

			// ProductId comes from the argument, not from the item, so the row is grouped under
			// the caller's product whatever the item holds.
			resultSetRecord.SetGuid(
				ColumnIndices.ProductId,
				productId);
			resultSetRecord.SetGuid(
				ColumnIndices.ModifierProductGroupId,
				modifierSchemaAdditionsTableItem.ModifierProductGroupId);
			resultSetRecord.SetGuid(
				ColumnIndices.ModifierProductId,
				modifierSchemaAdditionsTableItem.ModifierProductId);
			resultSetRecord.SetInt32(
				ColumnIndices.FreeOfChargeAmount,
				modifierSchemaAdditionsTableItem.FreeOfChargeAmount);
			resultSetRecord.SetInt32(
				ColumnIndices.DefaultAmount,
				modifierSchemaAdditionsTableItem.DefaultAmount);
			if (modifierSchemaAdditionsTableItem.MinimumAmount != null) {
				resultSetRecord.SetInt32(
					ColumnIndices.MinimumAmount,
					modifierSchemaAdditionsTableItem.MinimumAmount.Value);
			}
			else {
				// A null bound stores the column default.
				resultSetRecord.SetDefault(
					ColumnIndices.MinimumAmount);
			}
			if (modifierSchemaAdditionsTableItem.MaximumAmount != null) {
				resultSetRecord.SetInt32(
					ColumnIndices.MaximumAmount,
					modifierSchemaAdditionsTableItem.MaximumAmount.Value);
			}
			else {
				resultSetRecord.SetDefault(
					ColumnIndices.MaximumAmount);
			}

			resultSet.InsertChecked(resultSetRecord);
		}

		/// <summary>
		/// Обновить запись в таблице.
		/// </summary>
		/// <param name="modifierSchemaAdditionsTableItem">Объект, хранящий в себе информацию о записи.</param>
		/// <param name="record">SELECT-курсор по таблице, например, ExecuteResultSet(ResultSetOptions.Updatable), record должен быть установлен в нужную запись.</param>
		public static void Update(ModifierSchemaAdditionsTableItem modifierSchemaAdditionsTableItem, SqlCeResultSet record) 
		{
			if (modifierSchemaAdditionsTableItem == null)
			{
				throw new ArgumentNullException("modifierSchemaAdditionsTableItem");
			}

			if (record == null)
			{
				throw new ArgumentNullException("record");
			}

			// ProductId is never rewritten, so the row stays in the same product group while its
			// other columns are replaced.
			record.SetGuid(
					ColumnIndices.ModifierProductGroupId,
					modifierSchemaAdditionsTableItem.ModifierProductGroupId);
			record.SetGuid(
					ColumnIndices.ModifierProductId,
					modifierSchemaAdditionsTableItem.ModifierProductId);
			record.SetInt32(
					ColumnIndices.FreeOfChargeAmount,
					modifierSchemaAdditionsTableItem.FreeOfChargeAmount);
			record.SetInt32(
					ColumnIndices.DefaultAmount,
					modifierSchemaAdditionsTableItem.DefaultAmount);
			if (modifierSchemaAdditionsTableItem.MinimumAmount != null) {
				record.SetInt32(
					ColumnIndices.MinimumAmount,
					modifierSchemaAdditionsTableItem.MinimumAmount.Value);
			}
			else {
				record.SetDefault(
					ColumnIndices.MinimumAmount);
			}
			if (modifierSchemaAdditionsTableItem.MaximumAmount != null) {
				record.SetInt32(
					ColumnIndices.MaximumAmount,
					modifierSchemaAdditionsTableItem.MaximumAmount.Value);
			}
			else {
				record.SetDefault(
					ColumnIndices.MaximumAmount);
			}

			// Needs an updatable cursor positioned on a current row.
			record.UpdateChecked();
		}

		/// <summary>
		/// Обновить, добавить и (или) удалить в таблицу.
		/// </summary>
		/// <param name="modifierSchemaAdditionsTableItems">Объект, хранящий в себе информацию о записи.</param>
		/// <param name="productId">Первый компонент составного первичного ключа (ProductId).</param>
		/// <param name="resultSet">SELECT-курсор по таблице, record должен быть установлен в нужную запись.</param>
		public static void UpdateOrInsert(IReadOnlyList<ModifierSchemaAdditionsTableItem> modifierSchemaAdditionsTableItems,
			Guid productId,
			SqlCeResultSet resultSet)
		{
			if (modifierSchemaAdditionsTableItems == null)
			{
				throw new ArgumentNullException("modifierSchemaAdditionsTableItems");
			}

			if (resultSet == null)
			{
				throw new ArgumentNullException("resultSet");
			}

			// index counts existing rows that were overwritten. Example: 3 items and 5 stored rows
			// give 3 updates and 2 deletes; 4 items and 2 stored rows give 2 updates and 2
			// inserts.
			int index = 0;
			// FirstEqual with ProductId alone seeks on a key prefix. This only works if the
			// cursor's index starts with ProductId, which is true of the composite primary key.
			if (resultSet.Seek(DbSeekOptions.FirstEqual, productId))
			{
				// в процессе обновления производится перебор записей в таблице, так как необходимо также и удалить лишнее
				while (resultSet.Read())
				{
					// Rows are in index order, so the first different ProductId ends this
					// product's group.
					if (resultSet.GetGuid(ColumnIndices.ProductId) != productId)
					{
						break;
					}

					// Stored rows beyond the list's length are deleted, so afterwards the table
					// holds exactly Count rows for this product.
					if (index == modifierSchemaAdditionsTableItems.Count) 
					{
						resultSet.Delete();
					}
					else 
					{
						// Row i takes item i by position, so reordering the list rewrites the
						// rows' column values rather than moving rows.
						Update(modifierSchemaAdditionsTableItems[index], resultSet);
						index++;
					}
				}
			}

			// Items left unmatched by stored rows are inserted. With an empty list, nothing is
			// inserted and every stored row for the product is deleted.
			for (int i = index; i < modifierSchemaAdditionsTableItems.Count; i++) 
			{
				Insert(modifierSchemaAdditionsTableItems[i], productId, resultSet);
			}
		}

		#endregion
	}
}
