/*
 * Maps rows of the ChildModifiers table to ChildModifiersTableItem objects and writes items back
 * with parameterized INSERT and UPDATE statements. Column ordinals are looked up by name from the
 * first reader seen and cached in a static container that every later Read call shares. Read
 * therefore needs EnsureColumnIndices to have run first; ReadAll does this before its loop.
 * ReadAll either creates and disposes its own command from a connection or reuses a caller's
 * command. Insert and Update overwrite the command's text and parameters, so one command can serve
 * many calls in turn.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    internal static class ChildModifiersTableItemHelpers
    {
        internal const string TableName = "ChildModifiers";
        internal const string PkIndexName = "PK_ChildModifiers";

        /// <summary>
        /// Null until the first EnsureColumnIndices call and never reset afterwards, so a later
        /// result set with a different column order would still be read with the first ordinals.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        internal static void EnsureColumnIndices(IDataRecord record)
        {
            // Only the first record initializes the cache; every later call does nothing.
            if (columnIndices == null)
            {
                columnIndices = new ColumnIndicesContainer(record);
            }
        }

        /// <summary>
        /// Throws if Read runs before any EnsureColumnIndices call has filled the cache.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices =>
            columnIndices ?? throw new InvalidOperationException(
                $"Column indices for {nameof(ChildModifiersTableItem)} haven't been initialized yet.");

        /// <summary>
        /// Reads the reader's current row without advancing it. Each column uses a typed getter, so
        /// every column must hold a non-null value of the expected type.
        /// </summary>
        internal static ChildModifiersTableItem Read(IDataRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            return new ChildModifiersTableItem
            {
                ProductId = record.GetGuid(ColumnIndices.ProductId),
                ProductGroupId = record.GetGuid(ColumnIndices.ProductGroupId),
                ModifierProductId = record.GetGuid(ColumnIndices.ModifierProductId),
                MinimumAmount = record.GetInt32(ColumnIndices.MinimumAmount),
                MaximumAmount = record.GetInt32(ColumnIndices.MaximumAmount),
                FreeOfChargeAmount = record.GetInt32(ColumnIndices.FreeOfChargeAmount),
                DefaultAmount = record.GetInt32(ColumnIndices.DefaultAmount),
                HideIfDefaultAmount = record.GetBoolean(ColumnIndices.HideIfDefaultAmount)
            };
        }

        internal sealed class ColumnIndicesContainer
        {
            internal readonly int ProductId;
            internal readonly int ProductGroupId;
            internal readonly int ModifierProductId;
            internal readonly int MinimumAmount;
            internal readonly int MaximumAmount;
            internal readonly int FreeOfChargeAmount;
            internal readonly int DefaultAmount;
            internal readonly int HideIfDefaultAmount;

            /// <summary>
            /// GetOrdinal throws if any of the eight names is missing from the result set.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                ProductId = record.GetOrdinal("ProductId");
                ProductGroupId = record.GetOrdinal("ProductGroupId");
                ModifierProductId = record.GetOrdinal("ModifierProductId");
                MinimumAmount = record.GetOrdinal("MinimumAmount");
                MaximumAmount = record.GetOrdinal("MaximumAmount");
                FreeOfChargeAmount = record.GetOrdinal("FreeOfChargeAmount");
                DefaultAmount = record.GetOrdinal("DefaultAmount");
                HideIfDefaultAmount = record.GetOrdinal("HideIfDefaultAmount");
            }
        }

        /// <summary>
        /// The command is disposed only after the list is fully built, because the overload below
        /// reads every row before returning.
        /// </summary>
        internal static IReadOnlyList<ChildModifiersTableItem> ReadAll(IDbConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            using (var selectCommand = connection.CreateCommand())
            {
                return ReadAll(selectCommand);
            }
        }

        /// <summary>
        /// Overwrites the command's transaction and text, so any transaction the caller set is
        /// dropped and the SELECT runs without one.
        /// </summary>
        internal static IReadOnlyList<ChildModifiersTableItem> ReadAll(IDbCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.Transaction = null;
            command.CommandText =
                @"SELECT * FROM [ChildModifiers]";

            var result = new List<ChildModifiersTableItem>();
            using (var reader = command.ExecuteReader())
            {
                // Fills the ordinal cache before the loop so that each Read call inside it finds
                // the indices ready.
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    result.Add(Read(reader));
                }
                // With no rows, the result is an empty list rather than null.
                return result;
            }
        }

        /// <summary>
        /// The ProductId column takes the productId argument, not the item's own ProductId, so a
        /// child row can be filed under a given parent whatever the item holds. The command's
        /// transaction is left as the caller set it.
        /// </summary>
        internal static int Insert(ChildModifiersTableItem childModifiersTableItem, Guid productId, IDbCommand command)
        {
            if (childModifiersTableItem == null)
            {
                throw new ArgumentNullException(nameof(childModifiersTableItem));
            }
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText =
                @"INSERT INTO [ChildModifiers] ([ProductId], [ProductGroupId], [ModifierProductId], [MinimumAmount], [MaximumAmount], [FreeOfChargeAmount], [DefaultAmount], [HideIfDefaultAmount]) VALUES (@ProductId, @ProductGroupId, @ModifierProductId, @MinimumAmount, @MaximumAmount, @FreeOfChargeAmount, @DefaultAmount, @HideIfDefaultAmount)";

            // Clearing first keeps parameters from an earlier use of the same command from piling
            // up beside the new ones.
            command.Parameters.Clear();
            command.AddParameter("ProductId", productId);
            command.AddParameter("ProductGroupId", childModifiersTableItem.ProductGroupId);
            command.AddParameter("ModifierProductId", childModifiersTableItem.ModifierProductId);
            command.AddParameter("MinimumAmount", childModifiersTableItem.MinimumAmount);
            command.AddParameter("MaximumAmount", childModifiersTableItem.MaximumAmount);
            command.AddParameter("FreeOfChargeAmount", childModifiersTableItem.FreeOfChargeAmount);
            command.AddParameter("DefaultAmount", childModifiersTableItem.DefaultAmount);
            command.AddParameter("HideIfDefaultAmount", childModifiersTableItem.HideIfDefaultAmount);

            var affectedRows = command.ExecuteNonQueryChecked();
            return affectedRows;
        }

        /// <summary>
        /// The row is found by matching ProductId, ProductGroupId and ModifierProductId against the
        /// item's current values. The same parameters feed the SET clause, so those two ids are
        /// rewritten unchanged and only the four amounts and the hide flag actually change. An item
        /// whose ids match no row gives a count of zero.
        /// </summary>
        internal static int Update(ChildModifiersTableItem childModifiersTableItem, IDbCommand command)
        {
            if (childModifiersTableItem == null)
            {
                throw new ArgumentNullException(nameof(childModifiersTableItem));
            }
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText =
                @"UPDATE [ChildModifiers] SET [ProductGroupId]=@ProductGroupId, [ModifierProductId]=@ModifierProductId, [MinimumAmount]=@MinimumAmount, [MaximumAmount]=@MaximumAmount, [FreeOfChargeAmount]=@FreeOfChargeAmount, [DefaultAmount]=@DefaultAmount, [HideIfDefaultAmount]=@HideIfDefaultAmount WHERE [ProductId]=@ProductId AND [ProductGroupId]=@ProductGroupId AND [ModifierProductId]=@ModifierProductId";

            command.Parameters.Clear();
            command.AddParameter("ProductId", childModifiersTableItem.ProductId);
            command.AddParameter("ProductGroupId", childModifiersTableItem.ProductGroupId);
            command.AddParameter("ModifierProductId", childModifiersTableItem.ModifierProductId);
            command.AddParameter("MinimumAmount", childModifiersTableItem.MinimumAmount);
            command.AddParameter("MaximumAmount", childModifiersTableItem.MaximumAmount);
            command.AddParameter("FreeOfChargeAmount", childModifiersTableItem.FreeOfChargeAmount);
            command.AddParameter("DefaultAmount", childModifiersTableItem.DefaultAmount);
            command.AddParameter("HideIfDefaultAmount", childModifiersTableItem.HideIfDefaultAmount);
            var affectedRows = command.ExecuteNonQueryChecked();
            return affectedRows;
        }
    }
}
