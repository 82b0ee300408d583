/*
 * Reads and writes rows of the ProductsDisabledSizes table, each pairing a product Guid with a
 * size Guid, through plain ADO.NET commands. ReadAll runs SELECT * and caches column ordinals from
 * the first reader in a static container that Read relies on, so EnsureColumnIndices must see a
 * reader before Read is used. Insert and Update each rewrite the text and parameters of a
 * caller-supplied command and return the count from ExecuteNonQueryChecked. Neither sets
 * Transaction, so whatever transaction the command already carries applies.
 */
using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;
using Brarovo.CashServer;
using Brarovo.CashServer.LinqToDB;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    internal static class ProductDisabledSizesTableItemHelpers
    {
        internal const string TableName = "ProductsDisabledSizes";

        internal const string PkIndexName = "PK_ProductsDisabledSizes";

        // Lazily initialized
        private static ColumnIndicesContainer columnIndices = null;
        /// <summary>
        /// Read throws InvalidOperationException from here until EnsureColumnIndices has been given
        /// a reader.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                return columnIndices
                    ?? throw new InvalidOperationException("Column indices for ProductDisabledSizesTableItem haven't been initialized yet.");
            }
        }

        /// <remarks>
        /// Should Only be invoked by the Read and ReadAll methods after executing a command that's returned a IDataRecord
        /// </remarks>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            // Only the first reader sets the ordinals; later calls leave them unchanged, which is
            // consistent because every read here uses SELECT * on the same table.
            if (columnIndices == null)
            {
                columnIndices = new ColumnIndicesContainer(record);
            }
        }
        
        /// <exception cref="System.ArgumentNullException"><paramref name="record" /> is <see langword="null" />.</exception>
        internal static ProductDisabledSizesTableItem Read(IDataRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // Both columns are read with GetGuid without a null check, so each row is expected to
            // hold two non-null Guids.
            return new ProductDisabledSizesTableItem
            {
                ProductId = record.GetGuid(ColumnIndices.ProductId),
                SizeId = record.GetGuid(ColumnIndices.SizeId)
            };
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="connection" /> is <see langword="null" />.</exception>
        internal static IReadOnlyList<ProductDisabledSizesTableItem> ReadAll(IDbConnection connection)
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

        /// <param name="command">Command without parameters</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="command" /> is <see langword="null" />.</exception>
        internal static IReadOnlyList<ProductDisabledSizesTableItem> ReadAll(IDbCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // The command's transaction is cleared for this query and stays cleared afterwards.
            command.Transaction = null;
            command.CommandText =
        @"SELECT * FROM [ProductsDisabledSizes]";

            var result = new List<ProductDisabledSizesTableItem>();

            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);

                // An empty table yields an empty list; ordinals are still captured because
                // EnsureColumnIndices runs before the first Read.
                while (reader.Read())
                {
                    result.Add(Read(reader));
                }

                return result;
            }
        }

        /// <param name="command">Command zeroed of parameters</param>
        /// <exception cref="System.ArgumentNullException">Any of the parameters is <see langword="null" />.</exception>
        internal static int Insert(ProductDisabledSizesTableItem productDisabledSizesTableItem, Guid productId, IDbCommand command)
        {
            if (productDisabledSizesTableItem == null)
            {
                throw new ArgumentNullException(nameof(productDisabledSizesTableItem));
            }
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText =
@"INSERT INTO [ProductsDisabledSizes] ([ProductId], [SizeId])
VALUES (@ProductId, @SizeId)";
            command.Parameters.Clear();
            // The product id comes from the productId argument, not from the item's ProductId, so
            // the caller decides which product the size is attached to; only SizeId is taken from
            // the item.
            command.AddParameter("ProductId", productId);
            command.AddParameter("SizeId", productDisabledSizesTableItem.SizeId);

            return command.ExecuteNonQueryChecked();
        }

        /// <returns>Number of affected rows</returns>
        /// <exception cref="System.ArgumentNullException">Any of the parameters is <see langword="null" />.</exception>
        internal static int Update(ProductDisabledSizesTableItem productDisabledSizesTableItem, IDbCommand command)
        {
            if (productDisabledSizesTableItem == null)
            {
                throw new ArgumentNullException(nameof(productDisabledSizesTableItem));
            }
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // The row is matched by the item's ProductId and SizeId.
            command.CommandText =
@"UPDATE [ProductsDisabledSizes] SET [SizeId]=@SizeId WHERE [ProductId]=@ProductId AND [SizeId]=@SizeId";
            // Both WHERE values come from the item, so the returned count is non-zero only when a
            // row with that exact product and size pair exists, and 0 otherwise.
            command.Parameters.Clear();
            command.AddParameter("ProductId", productDisabledSizesTableItem.ProductId);
            command.AddParameter("SizeId", productDisabledSizesTableItem.SizeId);

            return command.ExecuteNonQueryChecked();
        }

        ///<remarks>Lazily initialized the first time a reading command is executed</remarks>
        internal sealed class ColumnIndicesContainer
        {
            internal readonly int ProductId;
            internal readonly int SizeId;

            /// <summary>
            /// GetOrdinal resolves each column by name, so the table's column order does not matter
            /// as long as both names appear in the result.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                ProductId = record.GetOrdinal("ProductId");
                SizeId = record.GetOrdinal("SizeId");
            }
        }
    }
}
