using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;

using Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers { 
	/// <summary>
	/// Helpers for the RatesSchedulesSettings table. Column ordinals are cached in a static field
	/// shared by every caller, so all result sets read here must have the same layout.
	/// </summary>
	internal static class RatesSchedulesSettingsTableItemHelpers {
		public const string TableName = "RatesSchedulesSettings";
		public const string PkIndexName = "PK_RatesSchedulesSettings";
		
		private static ColumnIndicesContainer columnIndices;
		/// <summary>
		/// Throws until EnsureColumnIndices has run, which ReadAll does.
		/// </summary>
		public static ColumnIndicesContainer ColumnIndices {
			get {
				if (columnIndices == null) {
					throw new InvalidOperationException(
						"Column indices for RatesSchedulesSettingsTableItem haven't been initialized yet.");
				}
				return columnIndices;
			}
		}

		#region Column Indices Container
		internal class ColumnIndicesContainer {
			/// <summary>
			/// Значение: ProductId
			/// </summary>
			public readonly int ProductId;
			/// <summary>
			/// Значение: IsRelative
			/// </summary>
			public readonly int IsRelative;
			/// <summary>
			/// Значение: MinimumDuration
			/// </summary>
			public readonly int MinimumDuration;
			/// <summary>
			/// Значение: DurationStep
			/// </summary>
			public readonly int DurationStep;

			public ColumnIndicesContainer(IDataRecord resultSet) {
				ProductId = resultSet.GetOrdinal("ProductId");
				IsRelative = resultSet.GetOrdinal("IsRelative");
				MinimumDuration = resultSet.GetOrdinal("MinimumDuration");
				DurationStep = resultSet.GetOrdinal("DurationStep");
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
		/// Reads the current row. The reader must be positioned on a row and ColumnIndices must be
		/// initialized.
		/// </summary>
		public static RatesSchedulesSettingsTableItem Read(IDataRecord record) {
			if (record == null) {
				throw new ArgumentNullException("record");
			}
			
			var item = new RatesSchedulesSettingsTableItem {
				ProductId = record.GetGuid(ColumnIndices.ProductId),
				IsRelative = record.GetBoolean(ColumnIndices.IsRelative),
				MinimumDuration = record.IsDBNull(ColumnIndices.MinimumDuration) ? null : (TimeSpan?) CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.MinimumDuration), typeof (TimeSpan?)),
				DurationStep = (TimeSpan) CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.DurationStep), typeof (TimeSpan))
			};

			return item;
		}

		public static IReadOnlyList<RatesSchedulesSettingsTableItem> ReadAll(SqlCeConnection connection) {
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
		/// Overwrites Transaction, CommandType and CommandText on the caller's command, then reads
		/// the whole table by name.
		/// </summary>
		public static IReadOnlyList<RatesSchedulesSettingsTableItem> ReadAll(SqlCeCommand command) {
			if (command == null) {
				throw new ArgumentNullException("command");
			}
			
			// Подготавливаем команду
			command.Transaction = null;
			command.CommandType = CommandType.TableDirect;
			command.CommandText = TableName;
			var rtn = new List<RatesSchedulesSettingsTableItem>();
			// ResultSet должен быть открыт, как Updatable, чтобы можно было делать операции Update,Insert,Delete.
			// ResultSet на таблицу в режиме ResultSetOptions.None открывается, как ResultSetOptions.Scrollable | ResultSetOptions.Updatable
			using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None)) {
				EnsureColumnIndices(resultSet);
				while (resultSet.Read()) {
                    rtn.Add(Read(resultSet));
				}
			}
			return rtn;
		}
		
		/// <summary>
		/// ProductId comes from the productId argument, not from the item. MinimumDuration is
		/// converted as a nullable value, so a null item value is passed to the converter as is.
		/// </summary>
		public static void Insert(RatesSchedulesSettingsTableItem ratesSchedulesSettingsTableItem, Guid productId, SqlCeResultSet resultSet) {
			if (ratesSchedulesSettingsTableItem == null) {
				throw new ArgumentNullException("ratesSchedulesSettingsTableItem");
			}
			if (resultSet == null) {
				throw new ArgumentNullException("resultSet");
			}
			
			SqlCeUpdatableRecord dbRecord = resultSet.CreateRecord();

			dbRecord.SetGuid(ColumnIndices.ProductId, productId);
			dbRecord.SetBoolean(ColumnIndices.IsRelative, ratesSchedulesSettingsTableItem.IsRelative);
			dbRecord.SetValue(ColumnIndices.MinimumDuration, CashServerMappingSchema.Instance
				.ConvertParameterValue(ratesSchedulesSettingsTableItem.MinimumDuration, typeof (TimeSpan?)));
			dbRecord.SetValue(ColumnIndices.DurationStep, CashServerMappingSchema.Instance
				.ConvertParameterValue(ratesSchedulesSettingsTableItem.DurationStep, typeof (TimeSpan)));

			resultSet.InsertChecked(dbRecord);
		}
		
		/// <summary>
		/// Writes over the current row and leaves its ProductId unchanged.
		/// </summary>
		public static void Update(RatesSchedulesSettingsTableItem ratesSchedulesSettingsTableItem, SqlCeResultSet record) {
			if (ratesSchedulesSettingsTableItem == null) {
				throw new ArgumentNullException("ratesSchedulesSettingsTableItem");
			}
			if (record == null) {
				throw new ArgumentNullException("record");
			}

			record.SetBoolean(ColumnIndices.IsRelative, ratesSchedulesSettingsTableItem.IsRelative);
			record.SetValue(ColumnIndices.MinimumDuration, CashServerMappingSchema.Instance
				.ConvertParameterValue(ratesSchedulesSettingsTableItem.MinimumDuration, typeof (TimeSpan?)));
			record.SetValue(ColumnIndices.DurationStep, CashServerMappingSchema.Instance
				.ConvertParameterValue(ratesSchedulesSettingsTableItem.DurationStep, typeof (TimeSpan)));

			record.UpdateChecked();
		}
		
		/// <summary>
		/// Обновляет в файле сервера коллекцию RatesSchedulesSettingsTableItem, которые относятся к продукту с Id <paramref name="productId" />. При этом записи в файле сервера, для которых нет соответствующих записей в <paramref name="ratesSchedulesSettingsTableItems" />,
		/// удаляются, а записи в <paramref name="ratesSchedulesSettingsTableItems" />, для которых нет соответствующих записей в файле сервера, записываются.
		/// <para>Все записи в коллекциях, как в <paramref name="ratesSchedulesSettingsTableItems" />, так и в <paramref name="resultSet" /> должны относиться к таблице RatesSchedulesSettings и принадлежать Тарифу с Id, равным <paramref name="productId" />.</para>
		/// </summary>
		/// <param name="ratesSchedulesSettingsTableItems">Записи, которыми нужно заменить данные из таблицы RatesSchedulesSettings с данным productId. Все записи в коллекции должны относиться к таблице RatesSchedulesSettings и принадлежать Тарифу с Id, равным <paramref name="productId" />.</param>
		/// <param name="productId">Id продукта, для которого нужно заменить записи в <paramref name="resultSet" /> на записи из <paramref name="ratesSchedulesSettingsTableItems" />.</param>
		/// <param name="resultSet">ResultSet таблицы RatesSchedulesSettings с установленным Index по ProductId (записи отсортированы по ProductId).</param>
		/// <exception cref="ArgumentNullException">Параметр <paramref name="ratesSchedulesSettingsTableItems" /> равен null.</exception>
		/// <exception cref="ArgumentNullException">Параметр <paramref name="resultSet" /> равен null.</exception>
		public static void UpdateOrInsert(IReadOnlyList<RatesSchedulesSettingsTableItem> ratesSchedulesSettingsTableItems,
										  Guid productId, SqlCeResultSet resultSet) {
            if (ratesSchedulesSettingsTableItems == null) {
				throw new ArgumentNullException("ratesSchedulesSettingsTableItems");
			}
			if (resultSet == null) {
				throw new ArgumentNullException("resultSet");
			}

            // Ищем первую запись в resultSet относящуюся к продукту с Id равным productId :
            int index = 0; // Индекс соответствующий записям в коллекции ratesSchedulesSettingsTableItems
			// Needs an index on ProductId set on the result set. If no row matches, every item is
			// inserted.
			if (resultSet.Seek(DbSeekOptions.FirstEqual, productId)) {
				while (resultSet.Read()) {
					// Конец записей продукта
					if (resultSet.GetGuid(ColumnIndices.ProductId) != productId) {
						break;
					}

                    // Rows are paired with items by position. For example, with 2 stored rows and
                    // 1 item, row 1 is updated and row 2 is deleted. An empty list deletes every
                    // row of the product.
                    if (index == ratesSchedulesSettingsTableItems.Count) {
						// обновлять больше нечего, остаток удаляем.
						resultSet.Delete();
					} else {
                        Update(ratesSchedulesSettingsTableItems[index], resultSet);
						++index;
					}
				}
			}
			
            // Items with no matching stored row are inserted in list order.
            for (int i = index; i < ratesSchedulesSettingsTableItems.Count; ++i) {
                Insert(ratesSchedulesSettingsTableItems[i], productId, resultSet);
			}
		}
	}
}
