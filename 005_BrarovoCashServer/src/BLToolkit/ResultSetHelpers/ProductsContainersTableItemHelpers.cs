using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities;
namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    /// <summary>
    /// Contains table information and helper methods for reading data from
    /// database using <see cref="ProductsContainersTableItem" /> objects.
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
    internal static class ProductsContainersTableItemHelpers
    {
        /// <summary>
        /// Custom caches and helper fields.
        /// </summary>
        #region Helpers

        /// <summary>
        /// Entity name constant.
        /// </summary>
        public const string TableName = "ProductsContainers";

        /// <summary>
        /// Table primary key index name constant.
        /// </summary>
        public const string PkIndexName = "PK_ProductsContainers";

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
            // be opened before any read or write.
            get
            {
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for ProductsContainersTableItem haven't been initialized yet.");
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
            // The first result set fixes the ordinals for the process, and all later result sets
            // reuse them.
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
        /// Reads value of <see cref="ProductsContainersTableItem" /> from current position in <paramref name="record"/>.
        /// </summary>
        /// <param name="record">Current reader <see cref="IDataRecord" />.</param>
        /// <exception cref="ArgumentNullException"><paramref name="record" /> is <c>null</c>.</exception>
        public static ProductsContainersTableItem Read(IDataRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // Every column is read with a typed getter, so a DBNull value in any of them throws.
            var item = new ProductsContainersTableItem()
            {
                ProductId = record.GetGuid(ColumnIndices.ProductId),
                ContainerNumber = record.GetInt32(ColumnIndices.ContainerNumber),
                Name = record.GetString(ColumnIndices.Name),
                Weight = record.GetDecimal(ColumnIndices.Weight),
                Amount = record.GetDecimal(ColumnIndices.Amount),
                Gross = record.GetDecimal(ColumnIndices.Gross),
                IsDefault = record.GetBoolean(ColumnIndices.IsDefault)
            };

            return item;
        }

        /// <summary>
        /// Reads all <see cref="ProductsContainersTableItem" />'s from the result set in <paramref name="connection"/>.
        /// </summary>
        /// <param name="connection">Opened connection to a database.</param>
        public static IReadOnlyList<ProductsContainersTableItem> ReadAll(SqlCeConnection connection)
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
        /// Reads all <see cref="ProductsContainersTableItem" />'s from the result set in
        /// <paramref name="command"/> result set.
        /// </summary>
        /// <param name="command">Opened command.</param>
        public static IReadOnlyList<ProductsContainersTableItem> ReadAll(SqlCeCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Clearing the transaction makes the read run outside any transaction already attached
            // to the command.
            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var list = new List<ProductsContainersTableItem>();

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
        /// Inserts <see cref="ProductsContainersTableItem" /> into <paramref name="resultSet" />.
        /// </summary>
        /// <param name="productsContainersTableItem">Object to be inserted into <paramref name="resultSet" />.</param>
        /// <param name="productId">Product Id parameter for an object defined in master table.</param>
        /// <param name="resultSet">Opened result set, <see cref="SqlCeResultSet.AllowsUpdates" /> property should be set to <c>true</c>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="productsContainersTableItem" /> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="resultSet" /> is <c>null</c>.</exception>
        public static void Insert(ProductsContainersTableItem productsContainersTableItem, Guid productId, SqlCeResultSet resultSet)
        {
            if (productsContainersTableItem == null)
            {
                throw new ArgumentNullException(nameof(productsContainersTableItem));
            }

            if (resultSet == null)
            {
                throw new ArgumentNullException(nameof(resultSet));
            }

            var record = resultSet.CreateRecord();

            // ProductId is taken from the parameter, so the caller decides which product the row
            // belongs to.
            record.SetGuid(ColumnIndices.ProductId, productId);
            record.SetInt32(ColumnIndices.ContainerNumber, productsContainersTableItem.ContainerNumber);
            record.SetString(ColumnIndices.Name, productsContainersTableItem.Name);
            record.SetDecimal(ColumnIndices.Weight, productsContainersTableItem.Weight);
            record.SetDecimal(ColumnIndices.Amount, productsContainersTableItem.Amount);
            record.SetDecimal(ColumnIndices.Gross, productsContainersTableItem.Gross);
            record.SetBoolean(ColumnIndices.IsDefault, productsContainersTableItem.IsDefault);

            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Updates current row in a table with an object value using <paramref name="record" />.
        /// </summary>
        /// <param name="productsContainersTableItem">Object to be updated into <paramref name="record" />.</param>
        /// <param name="record">Current reader <see cref="SqlCeResultSet" />, <see cref="SqlCeResultSet.AllowsUpdates" /> property should be set to <c>true</c>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="productsContainersTableItem" /> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="record" /> is <c>null</c>.</exception>
        public static void Update(ProductsContainersTableItem productsContainersTableItem, SqlCeResultSet record)
        {
            if (productsContainersTableItem == null)
            {
                throw new ArgumentNullException(nameof(productsContainersTableItem));
            }

            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // Every column except ProductId is overwritten, so the row stays under its product
            // while ContainerNumber, which may be part of the key, can change.
            record.SetInt32(ColumnIndices.ContainerNumber, productsContainersTableItem.ContainerNumber);
            record.SetString(ColumnIndices.Name, productsContainersTableItem.Name);
            record.SetDecimal(ColumnIndices.Weight, productsContainersTableItem.Weight);
            record.SetDecimal(ColumnIndices.Amount, productsContainersTableItem.Amount);
            record.SetDecimal(ColumnIndices.Gross, productsContainersTableItem.Gross);
            record.SetBoolean(ColumnIndices.IsDefault, productsContainersTableItem.IsDefault);
            record.UpdateChecked();
        }

        /// <summary>
        /// Updates or inserts each <see cref="ProductsContainersTableItem" />'s within <paramref name="productsContainersTableItems" />.
        /// </summary>
        /// <param name="productsContainersTableItems">A collection containing descendants of <see cref="ProductsContainersTableItem" />.</param>
        /// <param name="productId">Product Id parameters for objects defined in master table.</param>
        /// <param name="resultSet">Result set to update and insert into, <see cref="SqlCeResultSet.AllowsUpdates" /> property should be set to <c>true</c>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="productsContainersTableItems" /> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="resultSet" /> is <c>null</c>.</exception>
        /// <seealso cref="IReadOnlyCollection{T}.Count" />
        public static void UpdateOrInsert(IReadOnlyList<ProductsContainersTableItem> productsContainersTableItems, Guid productId, SqlCeResultSet resultSet)
        {
            if (productsContainersTableItems == null)
            {
                throw new ArgumentNullException(nameof(productsContainersTableItems));
            }

            if (resultSet == null)
            {
                throw new ArgumentNullException(nameof(resultSet));
            }

            // Position in the list of the next item to write. Items below it have already been
            // matched to existing rows.
            int itemCursor = 0;

            // The ProductId-only seek relies on the primary key index starting with ProductId, so
            // that one product's rows are adjacent.
            if (resultSet.Seek(DbSeekOptions.FirstEqual, productId))
            {
                // Rows are paired with items by order. For example, 2 stored rows and 4 items give
                // 2 updates and 2 inserts, while 4 stored rows and 2 items give 2 updates and 2
                // deletes.
                while (resultSet.Read())
                {
                    // If we have reached end of related item range - stop updating.
                    if (resultSet.GetGuid(ColumnIndices.ProductId) != productId)
                    {
                        break;
                    }

                    // Rows left over after the list is used up are deleted, so an empty list
                    // clears the product's containers.
                    if (itemCursor == productsContainersTableItems.Count)
                    {
                        resultSet.Delete();
                    }
                    else
                    {
                        Update(productsContainersTableItems[itemCursor], resultSet);
                        itemCursor++;
                    }
                }
            }

            // Inserts only the items that found no existing row. When the seek finds nothing, the
            // loop starts at 0 and inserts everything.
            for (int i = itemCursor; i < productsContainersTableItems.Count; i++)
            {
                Insert(productsContainersTableItems[i], productId, resultSet);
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
            /// Name
            /// column.
            /// </summary>
            public readonly int Name;

            /// <summary>
            /// Column index for 
            /// Weight
            /// column.
            /// </summary>
            public readonly int Weight;

            /// <summary>
            /// Column index for 
            /// Amount
            /// column.
            /// </summary>
            public readonly int Amount;

            /// <summary>
            /// Column index for 
            /// Gross
            /// column.
            /// </summary>
            public readonly int Gross;

            /// <summary>
            /// Column index for 
            /// IsDefault
            /// column.
            /// </summary>
            public readonly int IsDefault;

            /// <summary>
            /// Creates new instance of <see cref="ColumnIndicesContainer" /> using current
            /// data reader result set indices.
            /// </summary>
            /// <param name="resultSet">An instance of <see cref="IDataReader" /> used as a data source.</param>
            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                // Any missing column makes GetOrdinal throw when the indices are cached.
                ProductId = resultSet.GetOrdinal("ProductId");
                ContainerNumber = resultSet.GetOrdinal("ContainerNumber");
                Name = resultSet.GetOrdinal("Name");
                Weight = resultSet.GetOrdinal("Weight");
                Amount = resultSet.GetOrdinal("Amount");
                Gross = resultSet.GetOrdinal("Gross");
                IsDefault = resultSet.GetOrdinal("IsDefault");
            }
        }
    }
}
