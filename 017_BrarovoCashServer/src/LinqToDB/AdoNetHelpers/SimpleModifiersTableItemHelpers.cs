/*
 * Maps rows of the SimpleModifiers table to SimpleModifiersTableItem objects and writes them back
 * through ADO.NET commands. As with other row helpers, column ordinals are cached in a static
 * field the first time a reader passes through EnsureColumnIndices, and Read depends on that
 * cache. Rows are keyed by the pair ProductId and ModifierProductId. Insert takes the product id
 * as a separate argument, while Update reads it from the item.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    internal static class SimpleModifiersTableItemHelpers
    {
        /// <summary>
        /// Caches the ordinal of each SimpleModifiers column. GetOrdinal fails at construction if a
        /// column is missing from the reader.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            internal readonly int ProductId;
            internal readonly int ModifierProductId;
            internal readonly int MinimumAmount;
            internal readonly int MaximumAmount;
            internal readonly int FreeOfChargeAmount;
            internal readonly int DefaultAmount;
            internal readonly int Rank;
            internal readonly int IsSplittable;

            public ColumnIndicesContainer(IDataRecord record)
            {
                ProductId = record.GetOrdinal("ProductId");
                ModifierProductId = record.GetOrdinal("ModifierProductId");
                MinimumAmount = record.GetOrdinal("MinimumAmount");
                MaximumAmount = record.GetOrdinal("MaximumAmount");
                FreeOfChargeAmount = record.GetOrdinal("FreeOfChargeAmount");
                DefaultAmount = record.GetOrdinal("DefaultAmount");
                Rank = record.GetOrdinal("Rank");
                IsSplittable = record.GetOrdinal("IsSplittable");
            }
        }

        internal const string TableName = "SimpleModifiers";
        internal const string PkIndexName =  "PK_SimpleModifiers";

        /// <summary>
        /// Set once and shared by all callers. It assumes every later reader has the column layout
        /// of the first one.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;
        /// <summary>
        /// Accessing this before EnsureColumnIndices has run throws InvalidOperationException from
        /// Read.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices => columnIndices ?? throw new InvalidOperationException($"Column indices for SimpleModifiersTableItem haven't been initialized yet.");

        /// <summary>
        /// Only the first record fixes the ordinals. Later calls are no-ops.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices == null)
            {
                columnIndices = new ColumnIndicesContainer(record);
            }
        }

        /// <summary>
        /// Builds a new plain object directly, with no deserialization context. Every column is
        /// read with a non-null getter.
        /// </summary>
        internal static SimpleModifiersTableItem Read(IDataRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            return new SimpleModifiersTableItem
            {
                ProductId = record.GetGuid(ColumnIndices.ProductId),
                ModifierProductId = record.GetGuid(ColumnIndices.ModifierProductId),
                MinimumAmount = record.GetInt32(ColumnIndices.MinimumAmount),
                MaximumAmount = record.GetInt32(ColumnIndices.MaximumAmount),
                FreeOfChargeAmount = record.GetInt32(ColumnIndices.FreeOfChargeAmount),
                DefaultAmount = record.GetInt32(ColumnIndices.DefaultAmount),
                Rank = record.GetInt32(ColumnIndices.Rank),
                IsSplittable = record.GetBoolean(ColumnIndices.IsSplittable),
            };
        }

        /// <summary>
        /// The command is created for this call only and disposed after the rows have been read
        /// into a list.
        /// </summary>
        internal static IReadOnlyList<SimpleModifiersTableItem> ReadAll(IDbConnection connection)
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

        internal static IReadOnlyList<SimpleModifiersTableItem> ReadAll(IDbCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // The transaction is cleared and the text replaced so a caller's command can be reused
            // for this read.
            command.Transaction = null;
            command.CommandText = "SELECT * FROM [SimpleModifiers]";
            var result = new List<SimpleModifiersTableItem>();
            using (var reader = command.ExecuteReader())
            {
                // Ordinals are ensured before the first Read(), so an empty table still
                // initializes the cache and returns an empty list.
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    result.Add(Read(reader));
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the result of ExecuteNonQueryChecked.
        /// </summary>
        internal static int Insert(SimpleModifiersTableItem simpleModifiersTableItem, Guid productId, IDbCommand command)
        {
            if (simpleModifiersTableItem == null)
            {
                throw new ArgumentNullException(nameof(simpleModifiersTableItem));
            }
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = @"INSERT INTO [SimpleModifiers] ([ProductId], [ModifierProductId], [MinimumAmount], [MaximumAmount], [FreeOfChargeAmount], [DefaultAmount], [Rank], [IsSplittable]) VALUES (@ProductId, @ModifierProductId, @MinimumAmount, @MaximumAmount, @FreeOfChargeAmount, @DefaultAmount, @Rank, @IsSplittable)";
            command.Parameters.Clear();
            // ProductId comes from the productId argument, not from the item, so the row is stored
            // under whichever product the caller passes.
            command.AddParameter("ProductId", productId);
            command.AddParameter("ModifierProductId", simpleModifiersTableItem.ModifierProductId);
            command.AddParameter("MinimumAmount", simpleModifiersTableItem.MinimumAmount);
            command.AddParameter("MaximumAmount", simpleModifiersTableItem.MaximumAmount);
            command.AddParameter("FreeOfChargeAmount", simpleModifiersTableItem.FreeOfChargeAmount);
            command.AddParameter("DefaultAmount", simpleModifiersTableItem.DefaultAmount);
            command.AddParameter("Rank", simpleModifiersTableItem.Rank);
            command.AddParameter("IsSplittable", simpleModifiersTableItem.IsSplittable);
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Returns the number of affected rows. 0 means no row had this ProductId and
        /// ModifierProductId pair.
        /// </summary>
        internal static int Update(SimpleModifiersTableItem simpleModifiersTableItem, IDbCommand command)
        {
            if (simpleModifiersTableItem == null)
            {
                throw new ArgumentNullException(nameof(simpleModifiersTableItem));
            }
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // ModifierProductId is both set and used in the WHERE clause with the same parameter,
            // so it cannot change. Only the amounts, Rank and IsSplittable are effectively
            // updated.
            command.CommandText = @"UPDATE [SimpleModifiers] SET [ModifierProductId]=@ModifierProductId, [MinimumAmount]=@MinimumAmount, [MaximumAmount]=@MaximumAmount, [FreeOfChargeAmount]=@FreeOfChargeAmount, [DefaultAmount]=@DefaultAmount, [Rank]=@Rank, [IsSplittable]=@IsSplittable WHERE [ProductId]=@ProductId AND [ModifierProductId]=@ModifierProductId";
            command.Parameters.Clear();
            // Parameters were cleared above so values left on a reused command cannot mix with
            // these.
            command.AddParameter("ProductId", simpleModifiersTableItem.ProductId);
            command.AddParameter("ModifierProductId", simpleModifiersTableItem.ModifierProductId);
            command.AddParameter("MinimumAmount", simpleModifiersTableItem.MinimumAmount);
            command.AddParameter("MaximumAmount", simpleModifiersTableItem.MaximumAmount);
            command.AddParameter("FreeOfChargeAmount", simpleModifiersTableItem.FreeOfChargeAmount);
            command.AddParameter("DefaultAmount", simpleModifiersTableItem.DefaultAmount);
            command.AddParameter("Rank", simpleModifiersTableItem.Rank);
            command.AddParameter("IsSplittable", simpleModifiersTableItem.IsSplittable);
            return command.ExecuteNonQueryChecked();
        }
    }
}
