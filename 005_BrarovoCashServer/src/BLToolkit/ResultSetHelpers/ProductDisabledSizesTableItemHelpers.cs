using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;

using Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities;

// ReSharper disable once CheckNamespace
namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
	/// <summary>
	/// Reads data from and writes data to the table <see cref="TableName"/>.
	///
	/// The rows are addressed by the product they belong to rather than by the table's primary key.
	/// </summary>
	internal static class ProductDisabledSizesTableItemHelpers
	{
		/// <summary>
		/// The name of the table whose entities this class describes.
		/// </summary>
		public const string TableName = "ProductsDisabledSizes";

		/// <summary>
		/// The name of the primary key index of the table <see cref="TableName"/>.
		/// </summary>
		public const string PkIndexName = "PK_ProductsDisabledSizes";

		/// <summary>
		/// Stores indices of columns within a table, so that they don't get computed again and again within tight loops.
		///
		/// They are set up by <see cref="EnsureColumnIndices"/>.
		/// </summary>
		internal class ColumnIndicesContainer
		{
			/// <summary>
			/// ProductId and SizeId, the two columns that make up each row.
			/// </summary>
			public readonly int ProductId;
			public readonly int SizeId;

			public ColumnIndicesContainer(IDataRecord resultSet)
			{
				ProductId = resultSet.GetOrdinal("ProductId");
				SizeId = resultSet.GetOrdinal("SizeId");
			}
		}

		private static ColumnIndicesContainer columnIndices;
		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				if (columnIndices == null)
				{
					throw new InvalidOperationException("Column indices for ProductDisabledSizesTableItem haven't been initialized yet.");
				}
				return columnIndices;
			}
		}

		/// <summary>
		/// Only the first call does any work; later calls keep the indices already cached.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord resultSet)
		{
			if (columnIndices != null)
			{
				return;
			}
			columnIndices = new ColumnIndicesContainer(resultSet);
		}

		public static Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities.ProductDisabledSizesTableItem Read(IDataRecord record)
		{
			if (record == null)
			{
				throw new ArgumentNullException("record");
			}

			return new ProductDisabledSizesTableItem
			{
				ProductId = record.GetGuid(ColumnIndices.ProductId),
				SizeId = record.GetGuid(ColumnIndices.SizeId),
			};
		}

		/// <remarks>
		/// You are supposed to dispose off the <paramref name="connection"/> yourself.
		/// </remarks>
		public static IReadOnlyList<Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities.ProductDisabledSizesTableItem> ReadAll(SqlCeConnection connection)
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

		/// <remarks>
		/// The <see cref="SqlCeCommand.Transaction"/> of the <paramref name="command"/> is reset to none.
		/// You are supposed to dispose off the <paramref name="command"/> yourself.
		/// </remarks>
		public static IReadOnlyList<Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities.ProductDisabledSizesTableItem> ReadAll(SqlCeCommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			command.Transaction = null;
			command.CommandType = CommandType.TableDirect;
			command.CommandText = TableName;
			var result = new List<Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities.ProductDisabledSizesTableItem>();
			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
			{
				EnsureColumnIndices(resultSet);
				while (resultSet.Read())
				{
					result.Add(Read(resultSet));
				}
			}
			return result;
		}

		/// <summary>
		/// The product id is taken from the parameter, not from the item, so the item's own
		/// ProductId is ignored.
		/// </summary>
		public static void Insert(Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities.ProductDisabledSizesTableItem productDisabledSizesTableItem, Guid productId, SqlCeResultSet resultSet)
		{
			if (productDisabledSizesTableItem == null)
			{
				throw new ArgumentNullException("productDisabledSizesTableItem");
			}
			if (resultSet == null)
			{
				throw new ArgumentNullException("resultSet");
			}
			var record = resultSet.CreateRecord();
			record.SetGuid(ColumnIndices.ProductId, productId);
			record.SetGuid(ColumnIndices.SizeId, productDisabledSizesTableItem.SizeId);
			resultSet.InsertChecked(record);
		}

		/// <summary>
		/// Unlike the other tables, no Read happens here: the result set must already be on the row
		/// to overwrite. The row keeps its ProductId.
		/// </summary>
		public static void Update(Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities.ProductDisabledSizesTableItem productDisabledSizesTableItem, SqlCeResultSet record)
		{
			if (productDisabledSizesTableItem == null)
			{
				throw new ArgumentNullException("productDisabledSizesTableItem");
			}
			if (record == null)
			{
				throw new ArgumentNullException("record");
			}

			record.SetGuid(ColumnIndices.SizeId, productDisabledSizesTableItem.SizeId);
			record.UpdateChecked();
		}

		/// <remarks>
		/// The rows of <paramref name="productId"/> are matched by SizeId with <paramref name="productDisabledSizesTableItems"/>:
		/// listed rows are kept, other rows are deleted and missing ones are inserted.
		/// </remarks>
		public static void UpdateOrInsert(IReadOnlyList<Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities.ProductDisabledSizesTableItem> productDisabledSizesTableItems, Guid productId, SqlCeResultSet resultSet)
		{
			if (productDisabledSizesTableItems == null)
			{
				throw new ArgumentNullException("productDisabledSizesTableItems");
			}
			if (resultSet == null)
			{
				throw new ArgumentNullException("resultSet");
			}

			// Items whose size has no stored row of this product yet.
			var remainingItems = new List<Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities.ProductDisabledSizesTableItem>(productDisabledSizesTableItems);
			// The result set must come from an updatable command on an index whose first column is
			// ProductId. The seek positions it before the first row of the product, and each Read
			// moves onto the next row.
			if (resultSet.Seek(DbSeekOptions.FirstEqual, productId))
			{
				while (resultSet.Read())
				{
					// Rows of one product are contiguous in the index, so the first row of another
					// product ends the product's rows.
					if (resultSet.GetGuid(ColumnIndices.ProductId) != productId)
					{
						break;
					}
					// A row whose size is not listed is surplus and is deleted.
					var storedSizeId = resultSet.GetGuid(ColumnIndices.SizeId);
					var itemIndex = remainingItems.FindIndex(item => item.SizeId == storedSizeId);
					if (itemIndex < 0)
					{
						resultSet.Delete();
					}
					else
					{
						remainingItems.RemoveAt(itemIndex);
					}
				}
			}

			// Only the items without a stored row get inserted
			for (int iToInsert = 0; iToInsert != remainingItems.Count; ++iToInsert)
			{
				Insert(remainingItems[iToInsert], productId, resultSet);
			}
		}
	}
}
