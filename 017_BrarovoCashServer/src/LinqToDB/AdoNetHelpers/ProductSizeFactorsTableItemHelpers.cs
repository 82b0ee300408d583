/*
 * Maps rows of the ProductsSizeFactors table to ProductSizeFactorsTableItem objects and back,
 * using plain ADO.NET commands. To read, ReadAll(connection) creates a command and passes it to
 * ReadAll(command). That overload runs a SELECT *, fills the static column-ordinal cache through
 * EnsureColumnIndices, and turns each row into an item with Read. The cache is shared by every
 * later Read in the process, so EnsureColumnIndices must have run at least once before Read is
 * called. Insert and Update overwrite the text and parameters of a command the caller supplies,
 * then execute it.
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
    internal static class ProductSizeFactorsTableItemHelpers
    {
        internal const string TableName = "ProductsSizeFactors";
        internal const string PkIndexName = "PK_ProductsSizeFactors";
        
        /// <summary>
        /// Holds the position of each column in a reader's result. Each position is looked up by
        /// name once, so Read can fetch fields by index. GetOrdinal throws when a named column is
        /// missing from the result, so construction fails instead of caching a partial map.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            internal readonly int ProductId;
            internal readonly int SizeId;
            internal readonly int Amount;
            internal readonly int Factor;
            
            public ColumnIndicesContainer(IDataRecord record)
            {
                ProductId = record.GetOrdinal("ProductId");
                SizeId = record.GetOrdinal("SizeId");
                Amount = record.GetOrdinal("Amount");
                Factor = record.GetOrdinal("Factor");
            }
        }

        /// <summary>
        /// Stays null until the first EnsureColumnIndices call, then keeps that value for the life
        /// of the process because nothing resets it. Every later reader must return the columns in
        /// the same positions as the first one did.
        /// </summary>
        private static ColumnIndicesContainer? columnIndices;

        /// <summary>
        /// Any access before EnsureColumnIndices has run throws InvalidOperationException, so Read
        /// never uses unset ordinals.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices => columnIndices
            ?? throw new InvalidOperationException("Column indices for ProductSizeFactorsTableItem haven't been initialized yet.");
        
        /// <summary>
        /// Checks if column indices have been initialized and, if they haven't, initializes them by <paramref name="record"/>.
        /// THIS MUST BE DONE BEFORE READ.
        /// </summary>
        /// <param name="record">DataReader.</param>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            // Only the first record passed in is used. Later calls leave the cached ordinals
            // unchanged, even when their reader orders the columns differently.
            if (columnIndices is null)
            {
                columnIndices = new ColumnIndicesContainer(record);
            }
        }

        /// <summary>
        /// Returns current row as ProductSizeFactorsTableItem.
        /// </summary>
        /// <param name="record">DataRecord.</param>
        /// <returns>Record object.</returns>
        internal static ProductSizeFactorsTableItem Read(IDataRecord record)
        {
            if (record is null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // None of the four columns is checked for DBNull, so a NULL in any of them makes its
            // typed getter fail. Example: with ordinals ProductId=0, SizeId=1, Amount=2, Factor=3,
            // the row (g1, g2, 1.5, 0.8) becomes an item holding exactly those values.
            return new ProductSizeFactorsTableItem
            {
                ProductId = record.GetGuid(ColumnIndices.ProductId),
                SizeId = record.GetGuid(ColumnIndices.SizeId),
                Amount = record.GetDecimal(ColumnIndices.Amount),
                Factor = record.GetDecimal(ColumnIndices.Factor),
            };
        }

        /// <summary>
        /// Reads all records of ProductsSizeFactors table. <paramref name="connection"/> must be opened.
        /// </summary>
        /// <param name="connection">Database connection.</param>
        /// <returns>All records of ProductsSizeFactors table.</returns>
        [MustUseReturnValue]
        internal static IReadOnlyList<ProductSizeFactorsTableItem> ReadAll(IDbConnection connection)
        {
            if (connection is null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            // The command is disposed once ReadAll returns. The result list is already complete by
            // then, so disposing the command and its reader loses nothing.
            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        /// <summary>
        /// Reads all records of ProductsSizeFactors table.
        /// </summary>
        /// <param name="command">Database connection command.</param>
        /// <returns>All records of ProductsSizeFactors table.</returns>
        [MustUseReturnValue]
        internal static IReadOnlyList<ProductSizeFactorsTableItem> ReadAll(IDbCommand command)
        {
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Clears any transaction left on a reused command, so the SELECT runs without one.
            command.Transaction = null;
            command.CommandText = @"SELECT * FROM [ProductsSizeFactors]";

            var result = new List<ProductSizeFactorsTableItem>();
            using (var reader = command.ExecuteReader())
            {
                // Ordinals are taken before the first Read call, so they get set even when the
                // table has no rows. With no rows the loop never runs and the method returns an
                // empty list.
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    result.Add(Read(reader));
                }
                return result;
            }
        }

        /// <summary>
        /// Writes one row whose ProductId is the productId argument. The item's own ProductId is
        /// ignored, so the caller decides which product the row belongs to.
        /// </summary>
        internal static int Insert(ProductSizeFactorsTableItem productSizeFactorsTableItem, Guid productId, IDbCommand command)
        {
            if (productSizeFactorsTableItem is null)
            {
                throw new ArgumentNullException(nameof(productSizeFactorsTableItem));
            }
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = "INSERT INTO [ProductsSizeFactors] ([ProductId], [SizeId], [Amount], [Factor]) VALUES (@ProductId, @SizeId, @Amount, @Factor)";

            // Removes parameters left from an earlier use of the same command, so the four added
            // below are the only ones bound.
            command.Parameters.Clear();
            command.AddParameter("ProductId", productId);
            command.AddParameter("SizeId", productSizeFactorsTableItem.SizeId);
            command.AddParameter("Amount", productSizeFactorsTableItem.Amount);
            command.AddParameter("Factor", productSizeFactorsTableItem.Factor);

            return command.ExecuteNonQueryChecked();
        }

        internal static int Update(ProductSizeFactorsTableItem productSizeFactorsTableItem, IDbCommand command)
        {
            if (productSizeFactorsTableItem is null)
            {
                throw new ArgumentNullException(nameof(productSizeFactorsTableItem));
            }
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // The row is found by ProductId, SizeId and Amount. SizeId and Amount are then set to
            // the same values they were matched on, so Factor is the column whose value this
            // statement can change.
            command.CommandText = "UPDATE [ProductsSizeFactors] SET [SizeId]=@SizeId, [Amount]=@Amount, [Factor]=@Factor WHERE [ProductId]=@ProductId AND [SizeId]=@SizeId AND [Amount]=@Amount";

            command.Parameters.Clear();
            command.AddParameter("ProductId", productSizeFactorsTableItem.ProductId);
            command.AddParameter("SizeId", productSizeFactorsTableItem.SizeId);
            command.AddParameter("Amount", productSizeFactorsTableItem.Amount);
            command.AddParameter("Factor", productSizeFactorsTableItem.Factor);

            return command.ExecuteNonQueryChecked();
        }
    }
}
