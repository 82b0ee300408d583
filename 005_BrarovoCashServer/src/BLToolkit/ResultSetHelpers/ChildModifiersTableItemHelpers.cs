/*
 * Maps rows of the ChildModifiers table in a SQL Server Compact database to
 * ChildModifiersTableItem objects and writes such objects back. Column ordinals are resolved once
 * from the first result set seen and cached in static state that Read, Insert and Update all rely
 * on. ReadAll opens the table directly and fills that cache before reading rows. UpdateOrInsert
 * syncs a product's stored rows with a given list by updating, deleting and inserting through a
 * result set the caller positions and owns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    static class ChildModifiersTableItemHelpers
    {
        /// <summary>
        /// Holds the ordinal of each of the eight columns so rows are read and written by index,
        /// not by repeated name lookups.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly Int32 ProductId;
            public readonly Int32 ProductGroupId;
            public readonly Int32 ModifierProductId;
            public readonly Int32 MinimumAmount;
            public readonly Int32 MaximumAmount;
            public readonly Int32 FreeOfChargeAmount;
            public readonly Int32 DefaultAmount;
            public readonly Int32 HideIfDefaultAmount;

            /// <summary>
            /// GetOrdinal fails if any named column is absent from the result set, so this
            /// constructor succeeds only on a record carrying all eight columns.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                ProductId = resultSet.GetOrdinal("ProductId");
                ProductGroupId = resultSet.GetOrdinal("ProductGroupId");
                ModifierProductId = resultSet.GetOrdinal("ModifierProductId");
                MinimumAmount = resultSet.GetOrdinal("MinimumAmount");
                MaximumAmount = resultSet.GetOrdinal("MaximumAmount");
                FreeOfChargeAmount = resultSet.GetOrdinal("FreeOfChargeAmount");
                DefaultAmount = resultSet.GetOrdinal("DefaultAmount");
                HideIfDefaultAmount = resultSet.GetOrdinal("HideIfDefaultAmount");
            }
        }

        public const String TableName = "ChildModifiers";
        public const String PkIndexName = "PK_ChildModifiers";
        /// <summary>
        /// Shared by every call in the process; stays null until EnsureColumnIndices first runs,
        /// then is never replaced.
        /// </summary>
        static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Read, Insert, Update and UpdateOrInsert all go through this getter, so they throw until
        /// ReadAll or EnsureColumnIndices has run at least once.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for ChildModifiersTableItem haven't been initialized yet.");
                }
                return columnIndices;
            }
        }

        /// <summary>
        /// Only the first result set passed in decides the ordinals; later calls return at once, so
        /// every later result set must have the same column order.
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
        /// The record must already sit on a row; each column is read by its cached ordinal with a
        /// typed getter.
        /// </summary>
        public static ChildModifiersTableItem Read(IDataRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException("record");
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

        public static IReadOnlyList<ChildModifiersTableItem> ReadAll(SqlCeConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            // The command is disposed when ReadAll returns, which is harmless because the returned
            // list is already fully built.
            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        public static IReadOnlyList<ChildModifiersTableItem> ReadAll(SqlCeCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // TableDirect makes CommandText a table name rather than SQL, so the whole table is
            // opened without a query; the transaction is cleared before opening it.
            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var result = new List<ChildModifiersTableItem>();
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                // Fills the shared ordinal cache from this result set before the first Read call
                // needs it.
                EnsureColumnIndices(resultSet);
                while (resultSet.Read())
                {
                    result.Add(Read(resultSet));
                }
            }
            return result;
        }

        /// <summary>
        /// ProductId comes from the parameter, not the item, so the new row is filed under the
        /// product being synced. The result set must be updatable for InsertChecked to succeed.
        /// </summary>
        public static void Insert(ChildModifiersTableItem childModifiersTableItem, Guid productId, SqlCeResultSet resultSet)
        {
            if (childModifiersTableItem == null)
            {
                throw new ArgumentNullException("childModifiersTableItem");
            }
            if (resultSet == null)
            {
                throw new ArgumentNullException("resultSet");
            }

            var record = resultSet.CreateRecord();

            record.SetGuid(ColumnIndices.ProductId, productId);
            record.SetGuid(ColumnIndices.ProductGroupId, childModifiersTableItem.ProductGroupId);
            record.SetGuid(ColumnIndices.ModifierProductId, childModifiersTableItem.ModifierProductId);
            record.SetInt32(ColumnIndices.MinimumAmount, childModifiersTableItem.MinimumAmount);
            record.SetInt32(ColumnIndices.MaximumAmount, childModifiersTableItem.MaximumAmount);
            record.SetInt32(ColumnIndices.FreeOfChargeAmount, childModifiersTableItem.FreeOfChargeAmount);
            record.SetInt32(ColumnIndices.DefaultAmount, childModifiersTableItem.DefaultAmount);
            record.SetBoolean(ColumnIndices.HideIfDefaultAmount, childModifiersTableItem.HideIfDefaultAmount);
            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Writes into the current row of the result set. ProductId is left as it is, so the row
        /// stays in the same product's group.
        /// </summary>
        public static void Update(ChildModifiersTableItem childModifiersTableItem, SqlCeResultSet record)
        {
            if (childModifiersTableItem == null)
            {
                throw new ArgumentNullException("childModifiersTableItem");
            }

            if (record == null)
            {
                throw new ArgumentNullException("record");
            }

            record.SetGuid(ColumnIndices.ProductGroupId, childModifiersTableItem.ProductGroupId);
            record.SetGuid(ColumnIndices.ModifierProductId, childModifiersTableItem.ModifierProductId);
            record.SetInt32(ColumnIndices.MinimumAmount, childModifiersTableItem.MinimumAmount);
            record.SetInt32(ColumnIndices.MaximumAmount, childModifiersTableItem.MaximumAmount);
            record.SetInt32(ColumnIndices.FreeOfChargeAmount, childModifiersTableItem.FreeOfChargeAmount);
            record.SetInt32(ColumnIndices.DefaultAmount, childModifiersTableItem.DefaultAmount);
            record.SetBoolean(ColumnIndices.HideIfDefaultAmount, childModifiersTableItem.HideIfDefaultAmount);
            record.UpdateChecked();
        }

        /// <summary>
        /// Seek looks up productId in the result set's index, so that index must start with
        /// ProductId. Rows for one product are then adjacent. Example: 3 stored rows and 2 items
        /// give 2 updates and 1 delete; 1 stored row and 3 items give 1 update and 2 inserts.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyList<ChildModifiersTableItem> childModifiersTableItems, Guid productId, SqlCeResultSet resultSet)
        {
            if (childModifiersTableItems == null)
            {
                throw new ArgumentNullException("childModifiersTableItems");
            }

            if (resultSet == null)
            {
                throw new ArgumentNullException("resultSet");
            }

            // Counts how many items have been written into existing rows; it is also the index of
            // the next item to use.
            var childModifiersTableItemsCount = 0;

            // If no row matches, the loop is skipped and every item is inserted below.
            if (resultSet.Seek(DbSeekOptions.FirstEqual, productId))
            {
                while (resultSet.Read())
                {
                    // The first row of another product ends this product's group.
                    if (resultSet.GetGuid(ColumnIndices.ProductId) != productId)
                    {
                        break;
                    }

                    // All items are already written, so each remaining stored row for this product
                    // is surplus and is deleted.
                    if (childModifiersTableItemsCount == childModifiersTableItems.Count)
                    {
                        resultSet.Delete();
                    }
                    else
                    {
                        Update(childModifiersTableItems[childModifiersTableItemsCount], resultSet);
                        ++childModifiersTableItemsCount;
                    }
                }
            }

            // Items left over after the existing rows ran out become new rows.
            for (var i = childModifiersTableItemsCount; i < childModifiersTableItems.Count; ++i)
            {
                Insert(childModifiersTableItems[i], productId, resultSet);
            }
        }
    }
}
