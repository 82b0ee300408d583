using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.Data.AllergenGroups;
namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    /// <summary>
    /// Contains table information and helper methods for reading data from
    /// database using <see cref="ProductsAllergenGroupsItem" /> objects.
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
    internal static class ProductsAllergenGroupsItemHelpers
    {
        /// <summary>
        /// Custom caches and helper fields.
        /// </summary>
        #region Helpers

        /// <summary>
        /// Entity name constant.
        /// </summary>
        public const string TableName = "ProductsAllergenGroups";

        /// <summary>
        /// Table primary key index name constant.
        /// </summary>
        public const string PkIndexName = "PK_ProductsAllergenGroups";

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
            // The cache is filled only by EnsureColumnIndices, so Read, Insert and Update fail
            // here until some method has opened a result set on this table.
            get
            {
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for ProductsAllergenGroupsItem haven't been initialized yet.");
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
            // The first result set to arrive fixes the ordinals for the whole process, and later
            // result sets reuse them. This holds only while every result set exposes the table's
            // columns in the same order.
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
        /// Reads value of <see cref="ProductsAllergenGroupsItem" /> from current position in <paramref name="record"/>.
        /// </summary>
        /// <param name="record">Current reader <see cref="IDataRecord" />.</param>
        /// <exception cref="ArgumentNullException"><paramref name="record" /> is <c>null</c>.</exception>
        public static ProductsAllergenGroupsItem Read(IDataRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // Both columns are read as non-null Guids, so a row holding DBNull in either column
            // makes GetGuid throw.
            var item = new ProductsAllergenGroupsItem()
            {
                ProductId = record.GetGuid(ColumnIndices.ProductId),
                AllergenGroupId = record.GetGuid(ColumnIndices.AllergenGroupId)
            };

            return item;
        }

        /// <summary>
        /// Reads all <see cref="ProductsAllergenGroupsItem" />'s from the result set in <paramref name="connection"/>.
        /// </summary>
        /// <param name="connection">Opened connection to a database.</param>
        public static IReadOnlyList<ProductsAllergenGroupsItem> ReadAll(SqlCeConnection connection)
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
        /// Reads all <see cref="ProductsAllergenGroupsItem" />'s from the result set in
        /// <paramref name="command"/> result set.
        /// </summary>
        /// <param name="command">Opened command.</param>
        public static IReadOnlyList<ProductsAllergenGroupsItem> ReadAll(SqlCeCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Clearing the transaction makes the read run outside any transaction the caller left
            // on the command. CommandType and CommandText are then overwritten, so whatever the
            // command held before is ignored.
            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var list = new List<ProductsAllergenGroupsItem>();

            // TableDirect with no IndexName returns rows in the table's own order, not in key
            // order.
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

        /// <summary>
        /// Reads single instance of <see cref="ProductsAllergenGroupsItem" /> based on specified key parameters.
        /// </summary>
        /// <param name="connection">Opened connection to a database, <see cref="TransactionalConnection.EnterProtectedSession" /> should be called before accessing a database.</param>
        /// <param name="productId">Id of the corresponding products.</param>
        /// <param name="allergenGroupId">Id of the allergen group.</param>
        public static ProductsAllergenGroupsItem ReadOrDefault(SqlCeConnection connection, Guid productId, Guid allergenGroupId)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            // IndexName has to be set to the primary key index, because Seek below works only on
            // an indexed TableDirect result set.
            var command = new SqlCeCommand(TableName, connection)
            {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName,
                Transaction = null
            };

            using (command)
            {
                using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
                {
                    EnsureColumnIndices(resultSet);

                    // Both key parts are passed in index column order. A miss returns null instead
                    // of throwing.
                    if (!resultSet.Seek(
                            DbSeekOptions.FirstEqual,
                            productId,
                            allergenGroupId
                        )
                    )
                    {
                        return null;
                    }

                    // Seek only positions the cursor, so Read is needed to make the found row
                    // current before its values are read.
                    resultSet.Read();

                    return Read(resultSet);
                }
            }
        }

        #endregion

        /// <summary>
        /// Public helper methods.
        /// </summary>
        #region Helper Write Methods

        /// <summary>
        /// Inserts <see cref="ProductsAllergenGroupsItem" /> into <paramref name="resultSet" />.
        /// </summary>
        /// <param name="productsAllergenGroupsItem">Object to be inserted into <paramref name="resultSet" />.</param>
        /// <param name="resultSet">Opened result set, <see cref="SqlCeResultSet.AllowsUpdates" /> property should be set to <c>true</c>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="productsAllergenGroupsItem" /> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="resultSet" /> is <c>null</c>.</exception>
        public static void Insert(ProductsAllergenGroupsItem productsAllergenGroupsItem, SqlCeResultSet resultSet)
        {
            if (productsAllergenGroupsItem == null)
            {
                throw new ArgumentNullException(nameof(productsAllergenGroupsItem));
            }

            if (resultSet == null)
            {
                throw new ArgumentNullException(nameof(resultSet));
            }

            // CreateRecord takes its layout from the open result set, so the cached ordinals are
            // assumed to match that layout.
            var record = resultSet.CreateRecord();

            record.SetGuid(ColumnIndices.ProductId, productsAllergenGroupsItem.ProductId);
            record.SetGuid(ColumnIndices.AllergenGroupId, productsAllergenGroupsItem.AllergenGroupId);

            // InsertChecked can throw on a duplicate key. UpdateOrInsertAndDelete avoids this by
            // seeking the key first.
            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Updates current row in a table with an object value using <paramref name="record" />.
        /// </summary>
        /// <param name="productsAllergenGroupsItem">Object to be updated into <paramref name="record" />.</param>
        /// <param name="record">Current reader <see cref="SqlCeResultSet" />, <see cref="SqlCeResultSet.AllowsUpdates" /> property should be set to <c>true</c>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="productsAllergenGroupsItem" /> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="record" /> is <c>null</c>.</exception>
        public static void Update(ProductsAllergenGroupsItem productsAllergenGroupsItem, SqlCeResultSet record)
        {
            if (productsAllergenGroupsItem == null)
            {
                throw new ArgumentNullException(nameof(productsAllergenGroupsItem));
            }

            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            record.Read();
            record.UpdateChecked();
        }

        /// <summary>
        /// Updates or inserts <see cref="ProductsAllergenGroupsItem" />.
        /// </summary>
        /// <param name="productsAllergenGroupsItem">Object to be updated into <see cref="ProductsAllergenGroupsItem" />.</param>
        /// <param name="transaction">Opened transaction <see cref="TransactionalConnection.EnterTransaction" />, <see cref="TransactionalConnection.EnterProtectedSession" /> should be called before calling this method.</param>
        public static void UpdateOrInsert(ProductsAllergenGroupsItem productsAllergenGroupsItem, SqlCeTransaction transaction)
        {
            if (productsAllergenGroupsItem == null)
            {
                throw new ArgumentNullException(nameof(productsAllergenGroupsItem));
            }

            // Wraps the single item in a one-element array so that it follows the same seek,
            // update or insert path as a batch.
            UpdateOrInsert(new[] {productsAllergenGroupsItem}, transaction);
        }

        /// <summary>
        /// Updates or inserts each <see cref="ProductsAllergenGroupsItem" />'s within <paramref name="productsAllergenGroupsItems" />.
        /// </summary>
        /// <param name="productsAllergenGroupsItems">A collection containing descendants of <see cref="ProductsAllergenGroupsItem" />, the collection itself should not be empty.</param>
        /// <param name="transaction">Opened transaction <see cref="TransactionalConnection.EnterTransaction" />, <see cref="TransactionalConnection.EnterProtectedSession" /> should be called before calling this method.</param>
        /// <exception cref="ArgumentNullException"><paramref name="productsAllergenGroupsItems" /> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="transaction" is <c>null</c>.</exception>
        /// <seealso cref="IReadOnlyCollection{T}.Count" />
        public static void UpdateOrInsert(IReadOnlyCollection<ProductsAllergenGroupsItem> productsAllergenGroupsItems, SqlCeTransaction transaction)
        {
            // An empty delete list makes this a pure upsert, and no rows are removed.
            UpdateOrInsertAndDelete(productsAllergenGroupsItems, Array.Empty<(Guid ProductId, Guid AllergenGroupId)>(), transaction);
        }

        /// <summary>
        /// Updates or inserts each <see cref="ProductsAllergenGroupsItem" />'s within <paramref name="productsAllergenGroupsItems" />. Also deletes any entries by <paramref name="idsToDelete" />.
        /// </summary>
        /// <param name="productsAllergenGroupsItems">A collection containing descendants of <see cref="ProductsAllergenGroupsItem" />, the collection itself should not be empty.</param>
        /// <param name="idsToDelete">IDs of entities to be deleted.</param>
        /// <param name="transaction">Opened transaction <see cref="TransactionalConnection.EnterTransaction" />, <see cref="TransactionalConnection.EnterProtectedSession" /> should be called before calling this method.</param>
        /// <param name="onUpdate">Callback which would be called on each existent row which was updated.</param>
        /// <exception cref="ArgumentNullException"><paramref name="productsAllergenGroupsItems" /> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="transaction" is <c>null</c>.</exception>
        /// <seealso cref="IReadOnlyCollection{T}.Count" />
        public static void UpdateOrInsertAndDelete(
            IReadOnlyCollection<ProductsAllergenGroupsItem> productsAllergenGroupsItems,
            IReadOnlyCollection<(Guid ProductId, Guid AllergenGroupId)> idsToDelete,
            SqlCeTransaction transaction,
            Action<ProductsAllergenGroupsItem> onUpdate = null
        )
        {
            if (productsAllergenGroupsItems == null)
            {
                throw new ArgumentNullException(nameof(productsAllergenGroupsItems));
            }

            if (idsToDelete == null)
            {
                throw new ArgumentNullException(nameof(idsToDelete));
            }

            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            // The command is bound to the caller's transaction, so every insert, update and delete
            // here commits or rolls back together with the caller's other work.
            var command = new SqlCeCommand(TableName, transaction.Connection, transaction)
            {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName
            };

            using (command)
            {
                // The result set must be Updatable, otherwise Insert, Update and Delete on it
                // fail.
                using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
                {
                    EnsureColumnIndices(resultSet);

                    // Items are processed in collection order. If the same key appears twice, the
                    // first occurrence inserts the row and the second finds it and takes the
                    // update path.
                    foreach (var productsAllergenGroupsItem in productsAllergenGroupsItems)
                    {
                        // A hit on the full two-part key means the row already exists. A miss
                        // means it has to be inserted.
                        if (resultSet.Seek(
                                DbSeekOptions.FirstEqual,
                                productsAllergenGroupsItem.ProductId,
                                productsAllergenGroupsItem.AllergenGroupId
                            )
                        )
                        {
                            Update(productsAllergenGroupsItem, resultSet);
                            // onUpdate is called only for rows that already existed, never for
                            // newly inserted ones.
                            if (onUpdate != null)
                            {
                                onUpdate(productsAllergenGroupsItem);
                            }
                        }
                        else
                        {
                            Insert(productsAllergenGroupsItem, resultSet);
                        }
                    }

                    // Deletes run after all upserts. If a key is in both lists, the row is
                    // inserted or updated first and then removed.
                    foreach (var (productId, allergenGroupId) in idsToDelete)
                    {
                        // Only if such an existing element exists - try removing it.
                        if (resultSet.Seek(
                                DbSeekOptions.FirstEqual,
                                productId,
                                allergenGroupId
                            )
                        )
                        {
                            // Read makes the sought row current, because Delete acts on the
                            // current row.
                            resultSet.Read();
                            resultSet.Delete();
                        }
                    }
                }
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
            /// AllergenGroupId
            /// column.
            /// </summary>
            public readonly int AllergenGroupId;

            /// <summary>
            /// Creates new instance of <see cref="ColumnIndicesContainer" /> using current
            /// data reader result set indices.
            /// </summary>
            /// <param name="resultSet">An instance of <see cref="IDataReader" /> used as a data source.</param>
            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                // GetOrdinal throws if a column is missing, so a renamed column fails when the
                // indices are first cached rather than later during a read.
                ProductId = resultSet.GetOrdinal("ProductId");
                AllergenGroupId = resultSet.GetOrdinal("AllergenGroupId");
            }
        }
    }
}
