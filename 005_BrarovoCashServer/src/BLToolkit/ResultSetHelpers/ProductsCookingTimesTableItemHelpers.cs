using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities;
namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    /// <summary>
    /// Contains table information and helper methods for reading data from
    /// database using <see cref="ProductsCookingTimesTableItem" /> objects.
    /// </summary>
    /// <remarks>
    /// Use this class for reading data wherever possible.
    /// Using methods and types from this class you can minimize potential
    /// mistakes with column indices, entity and column namings and so on.
    /// Column constants allow you to identify where you use a column and
    /// helper method approach to data access allow you to reduce additional
    /// resources needed to perform reader's natural tasks like
    /// navigating and reading though a result set.
    /// </remarks>
    internal static class ProductsCookingTimesTableItemHelpers
    {
        /// <summary>
        /// Custom caches and helper fields.
        /// </summary>
        #region Helpers

        /// <summary>
        /// Entity name constant.
        /// </summary>
        public const string TableName = "ProductsCookingTimes";

        /// <summary>
        /// Table primary key index name constant.
        /// </summary>
        public const string PkIndexName = "PK_ProductsCookingTimes";

        /// <summary>
        /// Helper field used to store column indices in result set for a reader.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Enshures all necessary column indices are initialized.
        /// </summary>
        /// <exception cref="InvalidOperationException">Column indices are not initialized.</exception>
        public static ColumnIndicesContainer ColumnIndices
        {
            // The cache is filled only by EnsureColumnIndices, so a result set on this table must
            // be opened first.
            get
            {
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for ProductsCookingTimesTableItem haven't been initialized yet.");
                }

                return columnIndices;
            }
        }

        /// <summary>
        /// Initializes all column indices with an appropriate values.
        /// </summary>
        /// <param name="resultSet">Result set for a reader.</param>
        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            // The first result set fixes the ordinals, and later result sets reuse them.
            if (columnIndices != null)
                return;

            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        #endregion

        /// <summary>
        /// Public helper methods.
        /// </summary>
        #region Helper Read Methods

        /// <summary>
        /// Reads value of <see cref="ProductsCookingTimesTableItem" /> from current position in <paramref name="record"/>.
        /// </summary>
        /// <param name="record">Current reader <see cref="IDataRecord" />.</param>
        /// <exception cref="ArgumentNullException"><paramref name="record" /> is <c>null</c>.</exception>
        public static ProductsCookingTimesTableItem Read(IDataRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // Normal and Peak are read as raw values and converted to TimeSpan by the mapping
            // schema, so the stored type only needs to be one that the schema can convert.
            var item = new ProductsCookingTimesTableItem()
            {
                ProductId = record.GetGuid(ColumnIndices.ProductId),
                Normal = (TimeSpan)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.Normal), typeof(TimeSpan)),
                Peak = (TimeSpan)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.Peak), typeof(TimeSpan))
            };

            return item;
        }

        /// <summary>
        /// Reads all <see cref="ProductsCookingTimesTableItem" />'s from the result set in <paramref name="connection"/>.
        /// </summary>
        /// <param name="connection">Opened connection to a database.</param>
        public static IReadOnlyList<ProductsCookingTimesTableItem> ReadAll(SqlCeConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        /// <summary>
        /// Reads all <see cref="ProductsCookingTimesTableItem" />'s from the result set in
        /// <paramref name="command"/> result set.
        /// </summary>
        /// <param name="command">Opened command.</param>
        public static IReadOnlyList<ProductsCookingTimesTableItem> ReadAll(SqlCeCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Clearing the transaction makes the read run outside any transaction the caller set
            // on the command.
            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var list = new List<ProductsCookingTimesTableItem>();

            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);

                while (resultSet.Read())
                {
                    list.Add(Read(resultSet));
                }
            }

            return list;
        }

        #endregion

        /// <summary>
        /// Public helper methods.
        /// </summary>
        #region Helper Write Methods

        /// <summary>
        /// Inserts <see cref="ProductsCookingTimesTableItem" /> into <paramref name="resultSet" />.
        /// </summary>
        /// <param name="productsCookingTimesTableItem">Object to be inserted into <paramref name="resultSet" />.</param>
        /// <param name="productId">Product Id parameter for an object defined in master table.</param>
        /// <param name="resultSet">Opened result set, <see cref="SqlCeResultSet.AllowsUpdates" /> property should be set to <c>true</c>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="productsCookingTimesTableItem" /> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="resultSet" /> is <c>null</c>.</exception>
        public static void Insert(ProductsCookingTimesTableItem productsCookingTimesTableItem, Guid productId, SqlCeResultSet resultSet)
        {
            if (productsCookingTimesTableItem == null)
            {
                throw new ArgumentNullException(nameof(productsCookingTimesTableItem));
            }

            if (resultSet == null)
            {
                throw new ArgumentNullException(nameof(resultSet));
            }

            var record = resultSet.CreateRecord();

            // ProductId comes from the parameter, so the caller decides the owning product.
            record.SetGuid(ColumnIndices.ProductId, productId);
            // The mapping schema converts each TimeSpan into the value stored in the column. Read
            // reverses this with ConvertChangeType, so the two conversions must stay symmetric.
            record.SetValue(ColumnIndices.Normal, CashServerMappingSchema.Instance.ConvertParameterValue(productsCookingTimesTableItem.Normal, typeof(TimeSpan)));
            record.SetValue(ColumnIndices.Peak, CashServerMappingSchema.Instance.ConvertParameterValue(productsCookingTimesTableItem.Peak, typeof(TimeSpan)));

            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Updates current row in a table with an object value using <paramref name="record" />.
        /// </summary>
        /// <param name="productsCookingTimesTableItem">Object to be updated into <paramref name="record" />.</param>
        /// <param name="record">Current reader <see cref="SqlCeResultSet" />, <see cref="SqlCeResultSet.AllowsUpdates" /> property should be set to <c>true</c>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="productsCookingTimesTableItem" /> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="record" /> is <c>null</c>.</exception>
        public static void Update(ProductsCookingTimesTableItem productsCookingTimesTableItem, SqlCeResultSet record)
        {
            if (productsCookingTimesTableItem == null)
            {
                throw new ArgumentNullException(nameof(productsCookingTimesTableItem));
            }

            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            record.SetValue(ColumnIndices.Normal, CashServerMappingSchema.Instance.ConvertParameterValue(productsCookingTimesTableItem.Normal, typeof(TimeSpan)));
            record.SetValue(ColumnIndices.Peak, CashServerMappingSchema.Instance.ConvertParameterValue(productsCookingTimesTableItem.Peak, typeof(TimeSpan)));
            record.UpdateChecked();
        }

        /// <summary>
        /// Updates or inserts each <see cref="ProductsCookingTimesTableItem" />'s within <paramref name="productsCookingTimesTableItems" />.
        /// </summary>
        /// <param name="productsCookingTimesTableItems">A collection containing descendants of <see cref="ProductsCookingTimesTableItem" />.</param>
        /// <param name="productId">Product Id parameters for objects defined in master table.</param>
        /// <param name="resultSet">Result set to update and insert into, <see cref="SqlCeResultSet.AllowsUpdates" /> property should be set to <c>true</c>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="productsCookingTimesTableItems" /> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="resultSet" /> is <c>null</c>.</exception>
        /// <seealso cref="IReadOnlyCollection{T}.Count" />
        public static void UpdateOrInsert(IReadOnlyList<ProductsCookingTimesTableItem> productsCookingTimesTableItems, Guid productId, SqlCeResultSet resultSet)
        {
            if (productsCookingTimesTableItems == null)
            {
                throw new ArgumentNullException(nameof(productsCookingTimesTableItems));
            }

            if (resultSet == null)
            {
                throw new ArgumentNullException(nameof(resultSet));
            }

            // Counts how many list items have been matched to existing rows of this product.
            int itemCursor = 0;

            // The seek on the ProductId prefix positions the result set at this product's first
            // row, and the product's rows follow one another in index order.
            if (resultSet.Seek(DbSeekOptions.FirstEqual, productId))
            {
                while (resultSet.Read())
                {
                    // If we have reached end of related item range - stop updating.
                    if (resultSet.GetGuid(ColumnIndices.ProductId) != productId)
                    {
                        break;
                    }

                    // After all items are used, any remaining rows of this product are deleted. An
                    // empty list removes them all.
                    if (itemCursor == productsCookingTimesTableItems.Count)
                    {
                        resultSet.Delete();
                    }
                    else
                    {
                        Update(productsCookingTimesTableItems[itemCursor], resultSet);
                        itemCursor++;
                    }
                }
            }

            // Items not matched to an existing row are inserted. When the seek finds nothing,
            // every item is inserted.
            for (int i = itemCursor; i < productsCookingTimesTableItems.Count; i++)
            {
                Insert(productsCookingTimesTableItems[i], productId, resultSet);
            }
        }

        #endregion

        /// <summary>
        /// Contains column indices for a database reader. Column indices are used
        /// as a fastest way of accessing column from reader.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            /// <summary>
            /// Column index for 
            /// ProductId
            /// column.
            /// </summary>
            public readonly int ProductId;

            /// <summary>
            /// Column index for 
            /// Normal
            /// column.
            /// </summary>
            public readonly int Normal;

            /// <summary>
            /// Column index for 
            /// Peak
            /// column.
            /// </summary>
            public readonly int Peak;

            /// <summary>
            /// Creates new instance of <see cref="ColumnIndicesContainer" /> using current
            /// data reader result set indices.
            /// </summary>
            /// <param name="resultSet">An instance of <see cref="IDataReader" /> used as a data source.</param>
            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                // GetOrdinal throws for a missing column, so a schema mismatch fails when the
                // indices are first cached.
                ProductId = resultSet.GetOrdinal("ProductId");
                Normal = resultSet.GetOrdinal("Normal");
                Peak = resultSet.GetOrdinal("Peak");
            }
        }
    }
}
