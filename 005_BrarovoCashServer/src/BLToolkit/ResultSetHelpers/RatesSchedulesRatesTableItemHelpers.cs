using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;

using Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers { 
	/// <summary>
	/// Helpers for the RatesSchedulesRates table. Column ordinals are cached in a static field
	/// shared by every caller, so all result sets read here must have the same column layout as the
	/// first one.
	/// </summary>
	internal static class RatesSchedulesRatesTableItemHelpers {
		public const string TableName = "RatesSchedulesRates";
		public const string PkIndexName = "PK_RatesSchedulesRates";
		
		private static ColumnIndicesContainer columnIndices;
		/// <summary>
		/// Throws until EnsureColumnIndices has run, which ReadAll does. Read, Insert, Update and
		/// UpdateOrInsert called first will throw from here.
		/// </summary>
		public static ColumnIndicesContainer ColumnIndices {
			get {
				if (columnIndices == null) {
					throw new InvalidOperationException(
						"Column indices for RatesSchedulesRatesTableItem haven't been initialized yet.");
				}
				return columnIndices;
			}
		}

		#region Column Indices Container
		/// <summary>
		/// Holds the ordinals of the table's columns, looked up by name. Building it throws if any
		/// of these columns is missing from the record.
		/// </summary>
		internal class ColumnIndicesContainer {
			/// <summary>
			/// Значение: ProductId
			/// </summary>
			public readonly int ProductId;
			/// <summary>
			/// Значение: RateServiceProductId
			/// </summary>
			public readonly int RateServiceProductId;
			/// <summary>
			/// Значение: IntervalDay
			/// </summary>
			public readonly int IntervalDay;
			/// <summary>
			/// Значение: IntervalBegin
			/// </summary>
			public readonly int IntervalBegin;
			/// <summary>
			/// Значение: IntervalEnd
			/// </summary>
			public readonly int IntervalEnd;

			public ColumnIndicesContainer(IDataRecord resultSet) {
				ProductId = resultSet.GetOrdinal("ProductId");
				RateServiceProductId = resultSet.GetOrdinal("RateServiceProductId");
				IntervalDay = resultSet.GetOrdinal("IntervalDay");
				IntervalBegin = resultSet.GetOrdinal("IntervalBegin");
				IntervalEnd = resultSet.GetOrdinal("IntervalEnd");
			}
		}
		#endregion

		/// <summary>
		/// The first result set passed in sets the ordinals, and later calls never refresh them.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord resultSet) {
			if (columnIndices != null) {
				return;
			}
			columnIndices = new ColumnIndicesContainer(resultSet);
		}

		/// <summary>
		/// Reads the current row. The caller must have moved the reader onto a row and initialized
		/// ColumnIndices.
		/// </summary>
		public static RatesSchedulesRatesTableItem Read(IDataRecord record) {
			if (record == null) {
				throw new ArgumentNullException("record");
			}
			
			var item = new RatesSchedulesRatesTableItem {
				ProductId = record.GetGuid(ColumnIndices.ProductId),
				RateServiceProductId = record.GetGuid(ColumnIndices.RateServiceProductId),
				IntervalDay = (DayOfWeek) record.GetInt32(ColumnIndices.IntervalDay),
				// Намеренно игнорируем пустые значения
				IntervalBegin = (TimeSpan) CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.IntervalBegin), typeof (TimeSpan)),
				IntervalEnd = (TimeSpan) CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.IntervalEnd), typeof (TimeSpan))
			};

			return item;
		}

		public static IReadOnlyList<RatesSchedulesRatesTableItem> ReadAll(SqlCeConnection connection) {
			if (connection == null) {
				throw new ArgumentNullException("connection");
			}

			// SqlCeResultSet должен быть обязательно закрыт, иначе из коннекшена нельзя будет прочитать другие данные,
			// даже после того, как resultSet окажется вне using-блока
			using (SqlCeCommand command = connection.CreateCommand()) {
				return ReadAll(command);
			}
		}
		
		/// <summary>
		/// Overwrites Transaction, CommandType and CommandText on the caller's command. TableDirect
		/// opens the whole table by name, so all rows are returned in whatever order the result set
		/// yields them.
		/// </summary>
		public static IReadOnlyList<RatesSchedulesRatesTableItem> ReadAll(SqlCeCommand command) {
			if (command == null) {
				throw new ArgumentNullException("command");
			}
			
			// Подготавливаем команду
			command.Transaction = null;
			command.CommandType = CommandType.TableDirect;
			command.CommandText = TableName;
			var rtn = new List<RatesSchedulesRatesTableItem>();
			// ResultSet должен быть открыт, как Updatable, чтобы можно было делать операции Update,Insert,Delete.
			// ResultSet на таблицу в режиме ResultSetOptions.None открывается, как ResultSetOptions.Scrollable | ResultSetOptions.Updatable
			using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None)) {
				// The ordinals must be in place before Read is called inside the loop.
				EnsureColumnIndices(resultSet);
				while (resultSet.Read()) {
                    rtn.Add(Read(resultSet));
				}
			}
			return rtn;
		}
		
		/// <summary>
		/// ProductId is taken from the productId argument, and the item's own ProductId is ignored.
		/// The result set must be updatable.
		/// </summary>
		public static void Insert(RatesSchedulesRatesTableItem ratesSchedulesRatesTableItem, Guid productId, SqlCeResultSet resultSet) {
			if (ratesSchedulesRatesTableItem == null) {
				throw new ArgumentNullException("ratesSchedulesRatesTableItem");
			}
			if (resultSet == null) {
				throw new ArgumentNullException("resultSet");
			}
			
			SqlCeUpdatableRecord dbRecord = resultSet.CreateRecord();

			dbRecord.SetGuid(ColumnIndices.ProductId, productId);
			dbRecord.SetGuid(ColumnIndices.RateServiceProductId, ratesSchedulesRatesTableItem.RateServiceProductId);
            dbRecord.SetInt32(ColumnIndices.IntervalDay, (int)ratesSchedulesRatesTableItem.IntervalDay);
			dbRecord.SetValue(ColumnIndices.IntervalBegin, CashServerMappingSchema.Instance
				.ConvertParameterValue(ratesSchedulesRatesTableItem.IntervalBegin, typeof (TimeSpan)));
			dbRecord.SetValue(ColumnIndices.IntervalEnd, CashServerMappingSchema.Instance
				.ConvertParameterValue(ratesSchedulesRatesTableItem.IntervalEnd, typeof (TimeSpan)));

			resultSet.InsertChecked(dbRecord);
		}
		
		/// <summary>
		/// Overwrites the row the result set is positioned on. ProductId is not written, so the row
		/// stays with its product.
		/// </summary>
		public static void Update(RatesSchedulesRatesTableItem ratesSchedulesRatesTableItem, SqlCeResultSet record) {
			if (ratesSchedulesRatesTableItem == null) {
				throw new ArgumentNullException("ratesSchedulesRatesTableItem");
			}
			if (record == null) {
				throw new ArgumentNullException("record");
			}

			record.SetGuid(ColumnIndices.RateServiceProductId, ratesSchedulesRatesTableItem.RateServiceProductId);
			record.SetInt32(ColumnIndices.IntervalDay, (int)ratesSchedulesRatesTableItem.IntervalDay);
			record.SetValue(ColumnIndices.IntervalBegin, CashServerMappingSchema.Instance
				.ConvertParameterValue(ratesSchedulesRatesTableItem.IntervalBegin, typeof (TimeSpan)));
			record.SetValue(ColumnIndices.IntervalEnd, CashServerMappingSchema.Instance
				.ConvertParameterValue(ratesSchedulesRatesTableItem.IntervalEnd, typeof (TimeSpan)));

			record.UpdateChecked();
		}
		
		/// <summary>
		/// Обновляет в файле сервера коллекцию RatesSchedulesRatesTableItem, которые относятся к продукту с Id <paramref name="productId" />. При этом записи в файле сервера, для которых нет соответствующих записей в <paramref name="ratesSchedulesRatesTableItems" />,
		/// удаляются, а записи в <paramref name="ratesSchedulesRatesTableItems" />, для которых нет соответствующих записей в файле сервера, записываются.
		/// <para>Все записи в коллекциях, как в <paramref name="ratesSchedulesRatesTableItems" />, так и в <paramref name="resultSet" /> должны относиться к таблице RatesSchedulesRates и принадлежать Тарифу с Id, равным <paramref name="productId" />.</para>
		/// </summary>
		/// <param name="ratesSchedulesRatesTableItems">Записи, которыми нужно заменить данные из таблицы RatesSchedulesRates с данным productId. Все записи в коллекции должны относиться к таблице RatesSchedulesRates и принадлежать Тарифу с Id, равным <paramref name="productId" />.</param>
		/// <param name="productId">Id продукта, для которого нужно заменить записи в <paramref name="resultSet" /> на записи из <paramref name="ratesSchedulesRatesTableItems" />.</param>
		/// <param name="resultSet">ResultSet таблицы RatesSchedulesRates с установленным Index по ProductId (записи отсортированы по ProductId).</param>
		/// <exception cref="ArgumentNullException">Параметр <paramref name="ratesSchedulesRatesTableItems" /> равен null.</exception>
		/// <exception cref="ArgumentNullException">Параметр <paramref name="resultSet" /> равен null.</exception>
		public static void UpdateOrInsert(IReadOnlyList<RatesSchedulesRatesTableItem> ratesSchedulesRatesTableItems,
										  Guid productId, SqlCeResultSet resultSet) {
            if (ratesSchedulesRatesTableItems == null) {
				throw new ArgumentNullException("ratesSchedulesRatesTableItems");
			}
			if (resultSet == null) {
				throw new ArgumentNullException("resultSet");
			}

            // Ищем первую запись в resultSet относящуюся к продукту с Id равным productId :
            int index = 0; // Индекс соответствующий записям в коллекции ratesSchedulesRatesTableItems
			// Needs an index on ProductId set on the result set, or the seek fails. FirstEqual
			// positions on the first row for the product, and Read then steps onto it. If no row
			// matches, nothing is updated or deleted and every item is inserted.
			if (resultSet.Seek(DbSeekOptions.FirstEqual, productId)) {
				while (resultSet.Read()) {
					// Конец записей продукта
					if (resultSet.GetGuid(ColumnIndices.ProductId) != productId) {
						break;
					}

                    // Stored rows are paired with list items by position, not by any key. For
                    // example, with 3 stored rows and 2 items, rows 1 and 2 are updated and row 3
                    // is deleted. An empty list deletes all of the product's rows.
                    if (index == ratesSchedulesRatesTableItems.Count) {
						// обновлять больше нечего, остаток удаляем.
						resultSet.Delete();
					} else {
                        Update(ratesSchedulesRatesTableItems[index], resultSet);
						++index;
					}
				}
			}
			
            // Items left after every stored row has been used are appended. For example, with 1
            // stored row and 3 items, 1 row is updated and items 2 and 3 are inserted.
            for (int i = index; i < ratesSchedulesRatesTableItems.Count; ++i) {
                Insert(ratesSchedulesRatesTableItems[i], productId, resultSet);
			}
		}
	}
}
