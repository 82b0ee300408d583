/*
 * Maps rows of the ProductsFoodValues table to ProductsFoodValuesTableItem objects and back with
 * ADO.NET commands. SizeId and DepartmentIds are nullable and convert between DBNull and C# null
 * when read and written. ReadAll(connection) creates a command for ReadAll(command), which runs a
 * SELECT *. That overload fills the static ordinal cache from its first reader through
 * EnsureColumnIndices and converts each row with Read. Read throws until that cache has been
 * filled once in the process. Insert and Update overwrite the text and parameters of the caller's
 * command before running it.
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
    internal static class ProductsFoodValuesTableItemHelpers
    {
        internal const string TableName = "ProductsFoodValues";
        internal const string PkIndexName = "PK_ProductsFoodValues";
        
        /// <summary>
        /// Holds the positions of the four columns, found by name in a reader's result.
        /// Construction throws when any of them is absent.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            internal readonly int ProductId;
            internal readonly int SizeId;
            internal readonly int Caloricity;
            internal readonly int DepartmentIds;
            
            public ColumnIndicesContainer(IDataRecord record)
            {
                ProductId = record.GetOrdinal("ProductId");
                SizeId = record.GetOrdinal("SizeId");
                Caloricity = record.GetOrdinal("Caloricity");
                DepartmentIds = record.GetOrdinal("DepartmentIds");
            }
        }

        /// <summary>
        /// Filled once by EnsureColumnIndices and kept for the process's lifetime. Every later read
        /// reuses the column positions of that first reader.
        /// </summary>
        private static ColumnIndicesContainer? columnIndices;

        /// <summary>
        /// Throws InvalidOperationException if used before EnsureColumnIndices, so Read never
        /// indexes fields with unset ordinals.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices => columnIndices
            ?? throw new InvalidOperationException("Column indices for ProductsFoodValuesTableItem haven't been initialized yet.");
        
        /// <summary>
        /// Checks if column indices have been initialized and, if they haven't, initializes them by <paramref name="record"/>.
        /// THIS MUST BE DONE BEFORE READ.
        /// </summary>
        /// <param name="record">DataReader.</param>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            // Ignores its argument once ordinals are cached, so only the first reader's layout
            // counts.
            if (columnIndices is null)
            {
                columnIndices = new ColumnIndicesContainer(record);
            }
        }

        /// <summary>
        /// Returns current row as ProductsFoodValuesTableItem.
        /// </summary>
        /// <param name="record">DataRecord.</param>
        /// <returns>Record object.</returns>
        internal static ProductsFoodValuesTableItem Read(IDataRecord record)
        {
            if (record is null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // ProductId and Caloricity are read directly and fail on NULL, while SizeId and
            // DepartmentIds map DBNull to null. Example: a row (p1, NULL, 250, "d") gives SizeId
            // null, Caloricity 250m and DepartmentIds "d".
            return new ProductsFoodValuesTableItem
            {
                ProductId = record.GetGuid(ColumnIndices.ProductId),
                SizeId = record.IsDBNull(ColumnIndices.SizeId) ? (Guid?)null : record.GetGuid(ColumnIndices.SizeId),
                Caloricity = record.GetDecimal(ColumnIndices.Caloricity),
                DepartmentIds = record.IsDBNull(ColumnIndices.DepartmentIds) ? (string?)null : record.GetString(ColumnIndices.DepartmentIds),
            };
        }

        /// <summary>
        /// Reads all records of ProductsFoodValues table. <paramref name="connection"/> must be opened.
        /// </summary>
        /// <param name="connection">Database connection.</param>
        /// <returns>All records of ProductsFoodValues table.</returns>
        [MustUseReturnValue]
        internal static IReadOnlyList<ProductsFoodValuesTableItem> ReadAll(IDbConnection connection)
        {
            if (connection is null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            // The returned list is complete before this command is disposed, so disposing it loses
            // no data.
            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        /// <summary>
        /// Reads all records of ProductsFoodValues table.
        /// </summary>
        /// <param name="command">Database connection command.</param>
        /// <returns>All records of ProductsFoodValues table.</returns>
        [MustUseReturnValue]
        internal static IReadOnlyList<ProductsFoodValuesTableItem> ReadAll(IDbCommand command)
        {
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Clears any transaction held by a reused command, so the SELECT runs without one.
            command.Transaction = null;
            command.CommandText = @"SELECT * FROM [ProductsFoodValues]";

            var result = new List<ProductsFoodValuesTableItem>();
            using (var reader = command.ExecuteReader())
            {
                // Ordinals are cached before the first row is read, so they get set even for an
                // empty table, which then yields an empty list.
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    result.Add(Read(reader));
                }
                return result;
            }
        }

        /// <summary>
        /// The stored ProductId is the productId argument; the item's own ProductId is not read.
        /// </summary>
        internal static int Insert(ProductsFoodValuesTableItem productsFoodValuesTableItem, Guid productId, IDbCommand command)
        {
            if (productsFoodValuesTableItem is null)
            {
                throw new ArgumentNullException(nameof(productsFoodValuesTableItem));
            }
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = "INSERT INTO [ProductsFoodValues] ([ProductId], [SizeId], [Caloricity], [DepartmentIds]) VALUES (@ProductId, @SizeId, @Caloricity, @DepartmentIds)";

            // Removes parameters left on a reused command, so only the four bound here are sent.
            command.Parameters.Clear();
            command.AddParameter("ProductId", productId);
            // Boxing through object? turns a null Guid? into null, which ?? replaces with
            // DBNull.Value. Example: SizeId null sends DBNull.Value, while SizeId g sends g.
            // DepartmentIds follows the same rule.
            command.AddParameter("SizeId", (object?)productsFoodValuesTableItem.SizeId ?? DBNull.Value);
            command.AddParameter("Caloricity", productsFoodValuesTableItem.Caloricity);
            command.AddParameter("DepartmentIds", (object?)productsFoodValuesTableItem.DepartmentIds ?? DBNull.Value);

            return command.ExecuteNonQueryChecked();
        }

        internal static int Update(ProductsFoodValuesTableItem productsFoodValuesTableItem, IDbCommand command)
        {
            if (productsFoodValuesTableItem is null)
            {
                throw new ArgumentNullException(nameof(productsFoodValuesTableItem));
            }
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = "UPDATE [ProductsFoodValues] SET [SizeId]=@SizeId, [Caloricity]=@Caloricity, [DepartmentIds]=@DepartmentIds WHERE ";

            // Clears stale parameters and binds the three SET values, sending DBNull.Value for a
            // null SizeId or DepartmentIds as Insert does.
            command.Parameters.Clear();
            command.AddParameter("SizeId", (object?)productsFoodValuesTableItem.SizeId ?? DBNull.Value);
            command.AddParameter("Caloricity", productsFoodValuesTableItem.Caloricity);
            command.AddParameter("DepartmentIds", (object?)productsFoodValuesTableItem.DepartmentIds ?? DBNull.Value);

            return command.ExecuteNonQueryChecked();
        }
    }
}
