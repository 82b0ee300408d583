/*
 * Maps rows of the ProductsTags table, pairs of a product id and a tag id, to ProductTagsTableItem
 * objects and back through ADO.NET commands. ReadAll(connection) creates and disposes a command
 * and delegates to ReadAll(command). That overload runs a SELECT *, caches the column ordinals
 * from the first reader it opens, and builds one item per row with Read. The ordinal cache is
 * static, so Read relies on EnsureColumnIndices having run earlier in the process. Insert and
 * Update reuse the caller's command by replacing its text and parameters.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Data;

using JetBrains.Annotations;

using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;
using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities.ColumnTypes;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    internal static class ProductTagsTableItemHelpers
    {
        internal const string TableName = "ProductsTags";
        internal const string PkIndexName = "PK_ProductsTags";
        
        /// <summary>
        /// Looks up the positions of ProductId and ProductTagId by name in a reader's result.
        /// GetOrdinal throws when either column is absent.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            internal readonly int ProductId;
            internal readonly int ProductTagId;
            
            public ColumnIndicesContainer(IDataRecord record)
            {
                ProductId = record.GetOrdinal("ProductId");
                ProductTagId = record.GetOrdinal("ProductTagId");
            }
        }

        /// <summary>
        /// Set once by EnsureColumnIndices and never cleared. Every later reader must place the two
        /// columns where the first reader did.
        /// </summary>
        private static ColumnIndicesContainer? columnIndices;

        /// <summary>
        /// Throws InvalidOperationException when Read runs before any call to EnsureColumnIndices.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices => columnIndices
            ?? throw new InvalidOperationException("Column indices for ProductTagsTableItem haven't been initialized yet.");
        
        /// <summary>
        /// Checks if column indices have been initialized and, if they haven't, initializes them by <paramref name="record"/>.
        /// THIS MUST BE DONE BEFORE READ.
        /// </summary>
        /// <param name="record">DataReader.</param>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            // The first record wins; later calls keep the ordinals already cached.
            if (columnIndices is null)
            {
                columnIndices = new ColumnIndicesContainer(record);
            }
        }

        /// <summary>
        /// Returns current row as ProductTagsTableItem.
        /// </summary>
        /// <param name="record">DataRecord.</param>
        /// <returns>Record object.</returns>
        internal static ProductTagsTableItem Read(IDataRecord record)
        {
            if (record is null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // Neither column is checked for DBNull, so a NULL id makes GetGuid fail. Example: with
            // ordinals 0 and 1, the row (p1, t1) becomes an item with ProductId p1 and
            // ProductTagId t1.
            return new ProductTagsTableItem
            {
                ProductId = record.GetGuid(ColumnIndices.ProductId),
                ProductTagId = record.GetGuid(ColumnIndices.ProductTagId),
            };
        }

        /// <summary>
        /// Reads all records of ProductsTags table. <paramref name="connection"/> must be opened.
        /// </summary>
        /// <param name="connection">Database connection.</param>
        /// <returns>All records of ProductsTags table.</returns>
        [MustUseReturnValue]
        internal static IReadOnlyList<ProductTagsTableItem> ReadAll(IDbConnection connection)
        {
            if (connection is null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            // The list is fully built inside ReadAll(command) before this command is disposed.
            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        /// <summary>
        /// Reads all records of ProductsTags table.
        /// </summary>
        /// <param name="command">Database connection command.</param>
        /// <returns>All records of ProductsTags table.</returns>
        [MustUseReturnValue]
        internal static IReadOnlyList<ProductTagsTableItem> ReadAll(IDbCommand command)
        {
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Clears any transaction a reused command still holds, so the SELECT runs without one.
            command.Transaction = null;
            command.CommandText = @"SELECT * FROM [ProductsTags]";

            var result = new List<ProductTagsTableItem>();
            using (var reader = command.ExecuteReader())
            {
                // Ordinals come from the reader before the first row is read, so an empty table
                // still sets them and then yields an empty list.
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    result.Add(Read(reader));
                }
                return result;
            }
        }

        /// <summary>
        /// The stored ProductId is the productId argument, not the item's ProductId. Only
        /// ProductTagId is taken from the item.
        /// </summary>
        internal static int Insert(ProductTagsTableItem productTagsTableItem, Guid productId, IDbCommand command)
        {
            if (productTagsTableItem is null)
            {
                throw new ArgumentNullException(nameof(productTagsTableItem));
            }
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = "INSERT INTO [ProductsTags] ([ProductId], [ProductTagId]) VALUES (@ProductId, @ProductTagId)";

            // Removes parameters left on a reused command, so only ProductId and ProductTagId are
            // bound.
            command.Parameters.Clear();
            command.AddParameter("ProductId", productId);
            command.AddParameter("ProductTagId", productTagsTableItem.ProductTagId);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Matches the row by both ProductId and ProductTagId, taken from the item, and returns
        /// what ExecuteNonQueryChecked reports.
        /// </summary>
        internal static int Update(ProductTagsTableItem productTagsTableItem, IDbCommand command)
        {
            if (productTagsTableItem is null)
            {
                throw new ArgumentNullException(nameof(productTagsTableItem));
            }
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = "UPDATE [ProductsTags] SET [ProductTagId]=@ProductTagId WHERE [ProductId]=@ProductId AND [ProductTagId]=@ProductTagId";

            command.Parameters.Clear();
            command.AddParameter("ProductId", productTagsTableItem.ProductId);
            command.AddParameter("ProductTagId", productTagsTableItem.ProductTagId);

            return command.ExecuteNonQueryChecked();
        }
    }
}
