/*
 * Keeps the "SimpleModifiers" rows of one product in step with an ordered list of
 * SimpleModifiersTableItem objects through SQL Server Compact result sets. Column ordinals are
 * cached statically the first time a result set is inspected. UpdateOrInsert does not inspect one,
 * so ColumnIndices must already be set before it runs. UpdateOrInsert works on a result set opened
 * by its caller: it overwrites the product's existing rows in list order, deletes any rows left
 * over, and inserts list items that have no row to reuse. ReadAll loads the whole table outside
 * any transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities;
using JetBrains.Annotations;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    internal static class SimpleModifiersTableItemHelpers
    {
        public const string TableName = "SimpleModifiers";

        public const string PkIndexName = "PK_SimpleModifiers";

        /// <summary>
        /// Filled once, by EnsureColumnIndices, and shared by every later read and write in the
        /// process.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Throws until EnsureColumnIndices has run. UpdateOrInsert, Insert and Update all rely on
        /// an earlier call having done that.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for SimpleModifiersTableItem haven't been initialized yet.");
                }

                return columnIndices;
            }
        }

        /// <summary>
        /// After the first call, any record passed in is ignored, so all result sets are assumed to
        /// have the same column layout.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            if (columnIndices != null)
            {
                return;
            }

            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        /// <summary>
        ///     Reads item with specified data record.
        /// </summary>
        /// <param name="record">A data record with read position set on the proper item.</param>
        /// <returns><see cref="SimpleModifiersTableItem"/> object with values read from <paramref name="record"/>.</returns>
        public static SimpleModifiersTableItem Read([NotNull] IDataRecord record)
        {
            // Every column is read with a non-null getter and has no DBNull handling, so each
            // column must hold a value.
            if (record == null) throw new ArgumentNullException("record");

            return new SimpleModifiersTableItem
            {
                ProductId = record.GetGuid(ColumnIndices.ProductId),
                ModifierProductId = record.GetGuid(ColumnIndices.ModifierProductId),
                MinimumAmount = record.GetInt32(ColumnIndices.MinimumAmount),
                MaximumAmount = record.GetInt32(ColumnIndices.MaximumAmount),
                FreeOfChargeAmount = record.GetInt32(ColumnIndices.FreeOfChargeAmount),
                DefaultAmount = record.GetInt32(ColumnIndices.DefaultAmount),
                Rank = record.GetInt32(ColumnIndices.Rank),
                IsSplittable = record.GetBoolean(ColumnIndices.IsSplittable)
            };
        }

        [NotNull, ItemNotNull]
        public static IReadOnlyList<SimpleModifiersTableItem> ReadAll([NotNull] SqlCeConnection connection)
        {
            if (connection == null) throw new ArgumentNullException("connection");

            using (var command = connection.CreateCommand())
                return ReadAll(command);
        }

        /// <summary>
        /// Replaces the command's transaction, type and text. No index is set here, so rows come
        /// back in engine order rather than grouped by product.
        /// </summary>
        [NotNull, ItemNotNull]
        public static IReadOnlyList<SimpleModifiersTableItem> ReadAll([NotNull] SqlCeCommand command)
        {
            if (command == null) throw new ArgumentNullException("command");

            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var simpleModifiersTableItems = new List<SimpleModifiersTableItem>();
            using (var dataRecords = command.ExecuteResultSet(ResultSetOptions.None))
            {
                // Initializes the cached ordinals that Read, and any later UpdateOrInsert call,
                // depend on.
                EnsureColumnIndices(dataRecords);
                while (dataRecords.Read())
                {
                    simpleModifiersTableItems.Add(Read(dataRecords));
                }
            }

            return simpleModifiersTableItems;
        }

        /// <summary>
        /// ProductId is taken from the productId parameter, not from the item, so every inserted
        /// row belongs to the product being synchronized. resultSet must be updatable.
        /// </summary>
        public static void Insert([NotNull] SimpleModifiersTableItem simpleModifiersTableItem, Guid productId, [NotNull] SqlCeResultSet resultSet)
        {
            if (simpleModifiersTableItem == null) throw new ArgumentNullException("simpleModifiersTableItem");
            if (resultSet == null) throw new ArgumentNullException("resultSet");

            var record = resultSet.CreateRecord();
            record.SetGuid(ColumnIndices.ProductId, productId);
            record.SetGuid(ColumnIndices.ModifierProductId, simpleModifiersTableItem.ModifierProductId);
            record.SetInt32(ColumnIndices.MinimumAmount, simpleModifiersTableItem.MinimumAmount);
            record.SetInt32(ColumnIndices.MaximumAmount, simpleModifiersTableItem.MaximumAmount);
            record.SetInt32(ColumnIndices.FreeOfChargeAmount, simpleModifiersTableItem.FreeOfChargeAmount);
            record.SetInt32(ColumnIndices.DefaultAmount, simpleModifiersTableItem.DefaultAmount);
            record.SetInt32(ColumnIndices.Rank, simpleModifiersTableItem.Rank);
            record.SetBoolean(ColumnIndices.IsSplittable, simpleModifiersTableItem.IsSplittable);
            resultSet.InsertChecked(record);
        }

        /// <summary>
        ///     Updates current record in <paramref name="record"/> result set. <paramref name="record"/> must have read position
        ///     that is equal to a position of the record that must be updated.
        /// </summary>
        /// <param name="simpleModifiersTableItem">A new data that must be written instead of current record.</param>
        /// <param name="record">A data record with read the position that is set to current record that must be updated.</param>
        public static void Update([NotNull] SimpleModifiersTableItem simpleModifiersTableItem, [NotNull] SqlCeResultSet record)
        {
            if (simpleModifiersTableItem == null) throw new ArgumentNullException("simpleModifiersTableItem");
            if (record == null) throw new ArgumentNullException("record");

            // Unlike the Role and SavedImage helpers, this method does not call Read; it relies on
            // the caller's Read loop having already loaded the row. ProductId is left unchanged,
            // because the row already belongs to the product.
            record.SetGuid(ColumnIndices.ModifierProductId, simpleModifiersTableItem.ModifierProductId);
            record.SetInt32(ColumnIndices.MinimumAmount, simpleModifiersTableItem.MinimumAmount);
            record.SetInt32(ColumnIndices.MaximumAmount, simpleModifiersTableItem.MaximumAmount);
            record.SetInt32(ColumnIndices.FreeOfChargeAmount, simpleModifiersTableItem.FreeOfChargeAmount);
            record.SetInt32(ColumnIndices.DefaultAmount, simpleModifiersTableItem.DefaultAmount);
            record.SetInt32(ColumnIndices.Rank, simpleModifiersTableItem.Rank);
            record.SetBoolean(ColumnIndices.IsSplittable, simpleModifiersTableItem.IsSplittable);
            record.UpdateChecked();
        }

        /// <summary>
        /// resultSet must be updatable and opened on an index that can be sought by productId
        /// alone. Example with 3 existing rows and 2 items: rows one and two are overwritten by
        /// items 0 and 1, and row three is deleted. With 2 rows and 4 items: both rows are
        /// overwritten, and items 2 and 3 are inserted. An empty list deletes all of the product's
        /// rows.
        /// </summary>
        public static void UpdateOrInsert([NotNull, ItemNotNull] IReadOnlyList<SimpleModifiersTableItem> simpleModifiersTableItems, Guid productId, [NotNull] SqlCeResultSet resultSet)
        {
            if (simpleModifiersTableItems == null) throw new ArgumentNullException("simpleModifiersTableItems");
            if (resultSet == null) throw new ArgumentNullException("resultSet");

            // Counts the items already written into existing rows; it is also the index of the
            // next item to use.
            var simpleModifiersWrittenCounter = 0;
            // If no row has this productId, the counter stays 0 and the loop after this block
            // inserts the whole list.
            if (resultSet.Seek(DbSeekOptions.FirstEqual, productId))
            {
                while (resultSet.Read())
                {
                    // Check if current record is one of the required records.
                    if (resultSet.GetGuid(ColumnIndices.ProductId) != productId)
                    {
                        break;
                    }

                    // Once every item has been written, any further row for the product is surplus
                    // and is deleted.
                    if (simpleModifiersWrittenCounter == simpleModifiersTableItems.Count)
                    {
                        resultSet.Delete();
                    }
                    else
                    {
                        var simpleModifier = simpleModifiersTableItems[simpleModifiersWrittenCounter];

                        Update(simpleModifier, resultSet);

                        simpleModifiersWrittenCounter++;
                    }
                }
            }

            // Starts at the first item that found no existing row to reuse. This loop runs for
            // none of the items when the product already had as many rows as the list.
            for (var i = simpleModifiersWrittenCounter; i < simpleModifiersTableItems.Count; i++ )
            {
                var productItemDiscount = simpleModifiersTableItems[i];
                Insert(productItemDiscount, productId, resultSet);
            }
        }

        internal sealed class ColumnIndicesContainer
        {
            public readonly int ProductId;
            public readonly int ModifierProductId;
            public readonly int MinimumAmount;
            public readonly int MaximumAmount;
            public readonly int FreeOfChargeAmount;
            public readonly int DefaultAmount;
            public readonly int Rank;
            public readonly int IsSplittable;

            public ColumnIndicesContainer([NotNull] IDataRecord resultSet)
            {
                ProductId = resultSet.GetOrdinal("ProductId");
                ModifierProductId = resultSet.GetOrdinal("ModifierProductId");
                MinimumAmount = resultSet.GetOrdinal("MinimumAmount");
                MaximumAmount = resultSet.GetOrdinal("MaximumAmount");
                FreeOfChargeAmount = resultSet.GetOrdinal("FreeOfChargeAmount");
                DefaultAmount = resultSet.GetOrdinal("DefaultAmount");
                Rank = resultSet.GetOrdinal("Rank");
                IsSplittable = resultSet.GetOrdinal("IsSplittable");
            }
        }
    }
}
