/*
 * Maps rows of the ProductsFoodComponents table to ProductsFoodComponentsTableItem objects and
 * back through ADO.NET. Unlike plain key pairs, these rows carry two nullable columns, SizeId and
 * DepartmentIds, which are translated between DBNull and C# null in both directions. Reading flows
 * from ReadAll(connection) to ReadAll(command), which runs a SELECT *. That overload caches column
 * ordinals from its first reader in a static field via EnsureColumnIndices, then builds an item
 * per row with Read. Read depends on that cache being set first. Insert and Update rewrite a
 * caller-supplied command's text and parameters before executing it.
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
    internal static class ProductsFoodComponentsTableItemHelpers
    {
        internal const string TableName = "ProductsFoodComponents";
        internal const string PkIndexName = "PK_ProductsFoodComponents";
        
        /// <summary>
        /// Holds the positions of the six columns, found by name in a reader's result. GetOrdinal
        /// throws if any one is missing, so a partial map is never created.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            internal readonly int ProductId;
            internal readonly int SizeId;
            internal readonly int ComponentId;
            internal readonly int Amount;
            internal readonly int Priority;
            internal readonly int DepartmentIds;
            
            public ColumnIndicesContainer(IDataRecord record)
            {
                ProductId = record.GetOrdinal("ProductId");
                SizeId = record.GetOrdinal("SizeId");
                ComponentId = record.GetOrdinal("ComponentId");
                Amount = record.GetOrdinal("Amount");
                Priority = record.GetOrdinal("Priority");
                DepartmentIds = record.GetOrdinal("DepartmentIds");
            }
        }

        /// <summary>
        /// Set once by EnsureColumnIndices and never reset. Every later reader is read using the
        /// column positions of the first one.
        /// </summary>
        private static ColumnIndicesContainer? columnIndices;

        /// <summary>
        /// Throws InvalidOperationException if Read is reached before EnsureColumnIndices has set
        /// the cache.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices => columnIndices
            ?? throw new InvalidOperationException("Column indices for ProductsFoodComponentsTableItem haven't been initialized yet.");
        
        /// <summary>
        /// Checks if column indices have been initialized and, if they haven't, initializes them by <paramref name="record"/>.
        /// THIS MUST BE DONE BEFORE READ.
        /// </summary>
        /// <param name="record">DataReader.</param>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            // Only the first record ever passed in decides the cached ordinals.
            if (columnIndices is null)
            {
                columnIndices = new ColumnIndicesContainer(record);
            }
        }

        /// <summary>
        /// Returns current row as ProductsFoodComponentsTableItem.
        /// </summary>
        /// <param name="record">DataRecord.</param>
        /// <returns>Record object.</returns>
        internal static ProductsFoodComponentsTableItem Read(IDataRecord record)
        {
            if (record is null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // SizeId and DepartmentIds become null when the column holds DBNull. The other four
            // are read directly, so a NULL in any of them makes its getter fail. Example: a row
            // with SizeId NULL, Amount 2.5, Priority 3 and DepartmentIds NULL gives SizeId null,
            // Amount 2.5m, Priority 3 and DepartmentIds null.
            return new ProductsFoodComponentsTableItem
            {
                ProductId = record.GetGuid(ColumnIndices.ProductId),
                SizeId = record.IsDBNull(ColumnIndices.SizeId) ? (Guid?)null : record.GetGuid(ColumnIndices.SizeId),
                ComponentId = record.GetGuid(ColumnIndices.ComponentId),
                Amount = record.GetDecimal(ColumnIndices.Amount),
                Priority = record.GetInt32(ColumnIndices.Priority),
                DepartmentIds = record.IsDBNull(ColumnIndices.DepartmentIds) ? (string?)null : record.GetString(ColumnIndices.DepartmentIds),
            };
        }

        /// <summary>
        /// Reads all records of ProductsFoodComponents table. <paramref name="connection"/> must be opened.
        /// </summary>
        /// <param name="connection">Database connection.</param>
        /// <returns>All records of ProductsFoodComponents table.</returns>
        [MustUseReturnValue]
        internal static IReadOnlyList<ProductsFoodComponentsTableItem> ReadAll(IDbConnection connection)
        {
            if (connection is null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            // The command is released after ReadAll(command) has already copied every row into the
            // returned list.
            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        /// <summary>
        /// Reads all records of ProductsFoodComponents table.
        /// </summary>
        /// <param name="command">Database connection command.</param>
        /// <returns>All records of ProductsFoodComponents table.</returns>
        [MustUseReturnValue]
        internal static IReadOnlyList<ProductsFoodComponentsTableItem> ReadAll(IDbCommand command)
        {
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Clears a transaction left on a reused command, so the SELECT runs without one.
            command.Transaction = null;
            command.CommandText = @"SELECT * FROM [ProductsFoodComponents]";

            var result = new List<ProductsFoodComponentsTableItem>();
            using (var reader = command.ExecuteReader())
            {
                // Done before the first row is read, so an empty table still caches ordinals and
                // returns an empty list.
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    result.Add(Read(reader));
                }
                return result;
            }
        }

        /// <summary>
        /// The row's ProductId is the productId argument; the item's ProductId is not used here.
        /// </summary>
        internal static int Insert(ProductsFoodComponentsTableItem productsFoodComponentsTableItem, Guid productId, IDbCommand command)
        {
            if (productsFoodComponentsTableItem is null)
            {
                throw new ArgumentNullException(nameof(productsFoodComponentsTableItem));
            }
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = "INSERT INTO [ProductsFoodComponents] ([ProductId], [SizeId], [ComponentId], [Amount], [Priority], [DepartmentIds]) VALUES (@ProductId, @SizeId, @ComponentId, @Amount, @Priority, @DepartmentIds)";

            // Removes parameters left from earlier use of the command, so the six added below are
            // the only bound values.
            command.Parameters.Clear();
            command.AddParameter("ProductId", productId);
            // The cast to object? boxes the nullable value, and a null Guid? boxes to null, so ??
            // substitutes DBNull.Value. Example: SizeId null sends DBNull.Value, while SizeId g
            // sends the boxed Guid g. DepartmentIds is handled the same way.
            command.AddParameter("SizeId", (object?)productsFoodComponentsTableItem.SizeId ?? DBNull.Value);
            command.AddParameter("ComponentId", productsFoodComponentsTableItem.ComponentId);
            command.AddParameter("Amount", productsFoodComponentsTableItem.Amount);
            command.AddParameter("Priority", productsFoodComponentsTableItem.Priority);
            command.AddParameter("DepartmentIds", (object?)productsFoodComponentsTableItem.DepartmentIds ?? DBNull.Value);

            return command.ExecuteNonQueryChecked();
        }

        internal static int Update(ProductsFoodComponentsTableItem productsFoodComponentsTableItem, IDbCommand command)
        {
            if (productsFoodComponentsTableItem is null)
            {
                throw new ArgumentNullException(nameof(productsFoodComponentsTableItem));
            }
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = "UPDATE [ProductsFoodComponents] SET [SizeId]=@SizeId, [ComponentId]=@ComponentId, [Amount]=@Amount, [Priority]=@Priority, [DepartmentIds]=@DepartmentIds WHERE ";

            // Clears old parameters and binds the five SET values. Nullable SizeId and
            // DepartmentIds go out as DBNull.Value when null, in the same way as in Insert.
            command.Parameters.Clear();
            command.AddParameter("SizeId", (object?)productsFoodComponentsTableItem.SizeId ?? DBNull.Value);
            command.AddParameter("ComponentId", productsFoodComponentsTableItem.ComponentId);
            command.AddParameter("Amount", productsFoodComponentsTableItem.Amount);
            command.AddParameter("Priority", productsFoodComponentsTableItem.Priority);
            command.AddParameter("DepartmentIds", (object?)productsFoodComponentsTableItem.DepartmentIds ?? DBNull.Value);

            return command.ExecuteNonQueryChecked();
        }
    }
}
