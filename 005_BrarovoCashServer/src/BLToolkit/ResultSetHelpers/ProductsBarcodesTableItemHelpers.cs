using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities;
namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    /// <summary>
    /// Contains table information and helper methods for reading data from
    /// database using <see cref="ProductsBarcodesTableItem" /> objects.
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
    internal static class ProductsBarcodesTableItemHelpers
    {
        /// <summary>
        /// Custom caches and helper fields.
        /// </summary>
        #region Helpers

        /// <summary>
        /// Entity name constant.
        /// </summary>
        public const string TableName = "ProductsBarcodes";

        /// <summary>
        /// Table primary key index name constant.
        /// </summary>
        public const string PkIndexName = "PK_ProductsBarcodes";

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
            // The cache is filled only by EnsureColumnIndices, so every read and write path must
            // open a result set on this table first.
            get
            {
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for ProductsBarcodesTableItem haven't been initialized yet.");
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
            // The first result set seen fixes the ordinals, and every later result set reuses
            // them.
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
        /// Reads value of <see cref="ProductsBarcodesTableItem" /> from current position in <paramref name="record"/>.
        /// </summary>
        /// <param name="record">Current reader <see cref="IDataRecord" />.</param>
        /// <exception cref="ArgumentNullException"><paramref name="record" /> is <c>null</c>.</exception>
        public static ProductsBarcodesTableItem Read(IDataRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // Barcode is read with GetString, so a DBNull value in that column throws.
            var item = new ProductsBarcodesTableItem()
            {
                ProductId = record.GetGuid(ColumnIndices.ProductId),
                ContainerNumber = record.GetInt32(ColumnIndices.ContainerNumber),
                Barcode = record.GetString(ColumnIndices.Barcode)
            };

            return item;
        }

        /// <summary>
        /// Reads all <see cref="ProductsBarcodesTableItem" />'s from the result set in <paramref name="connection"/>.
        /// </summary>
        /// <param name="connection">Opened connection to a database.</param>
        public static IReadOnlyList<ProductsBarcodesTableItem> ReadAll(SqlCeConnection connection)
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
        /// Reads all <see cref="ProductsBarcodesTableItem" />'s from the result set in
        /// <paramref name="command"/> result set.
        /// </summary>
        /// <param name="command">Opened command.</param>
        public static IReadOnlyList<ProductsBarcodesTableItem> ReadAll(SqlCeCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Clearing the transaction makes the read run outside any transaction the caller
            // attached to the command.
            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var list = new List<ProductsBarcodesTableItem>();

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
        /// Inserts <see cref="ProductsBarcodesTableItem" /> into <paramref name="resultSet" />.
        /// </summary>
        /// <param name="productsBarcodesTableItem">Object to be inserted into <paramref name="resultSet" />.</param>
        /// <param name="productId">Product Id parameter for an object defined in master table.</param>
        /// <param name="resultSet">Opened result set, <see cref="SqlCeResultSet.AllowsUpdates" /> property should be set to <c>true</c>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="productsBarcodesTableItem" /> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="resultSet" /> is <c>null</c>.</exception>
        public static void Insert(ProductsBarcodesTableItem productsBarcodesTableItem, Guid productId, SqlCeResultSet resultSet)
        {
            if (productsBarcodesTableItem == null)
            {
                throw new ArgumentNullException(nameof(productsBarcodesTableItem));
            }

            if (resultSet == null)
            {
                throw new ArgumentNullException(nameof(resultSet));
            }

            var record = resultSet.CreateRecord();

            // ProductId comes from the parameter, not from the item, so the owning product is
            // decided by the caller.
            record.SetGuid(ColumnIndices.ProductId, productId);
            record.SetInt32(ColumnIndices.ContainerNumber, productsBarcodesTableItem.ContainerNumber);
            record.SetString(ColumnIndices.Barcode, productsBarcodesTableItem.Barcode);

            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Updates current row in a table with an object value using <paramref name="record" />.
        /// </summary>
        /// <param name="productsBarcodesTableItem">Object to be updated into <paramref name="record" />.</param>
        /// <param name="record">Current reader <see cref="SqlCeResultSet" />, <see cref="SqlCeResultSet.AllowsUpdates" /> property should be set to <c>true</c>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="productsBarcodesTableItem" /> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="record" /> is <c>null</c>.</exception>
        public static void Update(ProductsBarcodesTableItem productsBarcodesTableItem, SqlCeResultSet record)
        {
            if (productsBarcodesTableItem == null)
            {
                throw new ArgumentNullException(nameof(productsBarcodesTableItem));
            }

            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // ProductId is never rewritten, so an existing row stays with its product and only its
            // other columns change.
            record.SetInt32(ColumnIndices.ContainerNumber, productsBarcodesTableItem.ContainerNumber);
            record.SetString(ColumnIndices.Barcode, productsBarcodesTableItem.Barcode);
            record.UpdateChecked();
        }

        /// <summary>
        /// Updates or inserts each <see cref="ProductsBarcodesTableItem" />'s within <paramref name="productsBarcodesTableItems" />.
        /// </summary>
        /// <param name="productsBarcodesTableItems">A collection containing descendants of <see cref="ProductsBarcodesTableItem" />.</param>
        /// <param name="productId">Product Id parameters for objects defined in master table.</param>
        /// <param name="resultSet">Result set to update and insert into, <see cref="SqlCeResultSet.AllowsUpdates" /> property should be set to <c>true</c>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="productsBarcodesTableItems" /> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="resultSet" /> is <c>null</c>.</exception>
        /// <seealso cref="IReadOnlyCollection{T}.Count" />
        public static void UpdateOrInsert(IReadOnlyList<ProductsBarcodesTableItem> productsBarcodesTableItems, Guid productId, SqlCeResultSet resultSet)
        {
            if (productsBarcodesTableItems == null)
            {
                throw new ArgumentNullException(nameof(productsBarcodesTableItems));
            }

            if (resultSet == null)
            {
                throw new ArgumentNullException(nameof(resultSet));
            }

            // Counts how many list items have been matched to existing rows so far. Items from
            // this position onward still need to be inserted.
            int itemCursor = 0;

            // Seeking on the ProductId prefix of the key lands on the first row of this product.
            // The product's rows sit next to each other in index order.
            if (resultSet.Seek(DbSeekOptions.FirstEqual, productId))
            {
                // Existing rows are matched to list items by position, not by ContainerNumber or
                // Barcode. For example, 3 stored rows and 2 items give 2 updates and 1 delete,
                // while 1 stored row and 3 items give 1 update and 2 inserts.
                while (resultSet.Read())
                {
                    // If we have reached end of related item range - stop updating.
                    if (resultSet.GetGuid(ColumnIndices.ProductId) != productId)
                    {
                        break;
                    }

                    // Once every item has been used, any remaining rows of this product are
                    // removed. An empty list therefore deletes all of the product's rows.
                    if (itemCursor == productsBarcodesTableItems.Count)
                    {
                        resultSet.Delete();
                    }
                    else
                    {
                        Update(productsBarcodesTableItems[itemCursor], resultSet);
                        itemCursor++;
                    }
                }
            }

            // When the seek finds nothing, itemCursor stays 0 and every item is inserted.
            for (int i = itemCursor; i < productsBarcodesTableItems.Count; i++)
            {
                Insert(productsBarcodesTableItems[i], productId, resultSet);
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
            /// ContainerNumber
            /// column.
            /// </summary>
            public readonly int ContainerNumber;

            /// <summary>
            /// Column index for 
            /// Barcode
            /// column.
            /// </summary>
            public readonly int Barcode;

            /// <summary>
            /// Creates new instance of <see cref="ColumnIndicesContainer" /> using current
            /// data reader result set indices.
            /// </summary>
            /// <param name="resultSet">An instance of <see cref="IDataReader" /> used as a data source.</param>
            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                // GetOrdinal throws for a missing column, so a schema mismatch fails when the
                // indices are cached.
                ProductId = resultSet.GetOrdinal("ProductId");
                ContainerNumber = resultSet.GetOrdinal("ContainerNumber");
                Barcode = resultSet.GetOrdinal("Barcode");
            }
        }
    }
}
