/*
 * Maps the FrontEntities table of a SQL Server Compact database to FrontEntityItem objects with
 * Guid Id, Type and Xml columns, and writes them back. All access opens the table directly by
 * name, with PK_Entities-style seeking on the PK_FrontEntities index for lookups by Id. Before any
 * row is mapped, EnsureColumnIndices stores the column ordinals in a static container that lives
 * as long as the class; ColumnIndices throws until it is filled. Reads run outside a transaction,
 * while UpdateOrInsertAndDelete, the target of both UpdateOrInsert overloads, upserts and deletes
 * on one updatable result set inside the caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.Data;
using System.Data.Common;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    internal static class FrontEntityItemHelpers
    {
        public const string TableName = "FrontEntities";
        public const string PkIndexName = "PK_FrontEntities";

        #region Column indices

        /// <summary>
        /// Keeps the positions of the Id, Type and Xml columns, found by name, so that each row is
        /// read or written by index.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int Id;
            public readonly int Type;
            public readonly int Xml;

            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                Id = resultSet.GetOrdinal("Id");
                Type = resultSet.GetOrdinal("Type");
                Xml = resultSet.GetOrdinal("Xml");
            }
        }

        /// <summary>
        /// Set once by EnsureColumnIndices and reused by every later call for FrontEntities.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for FrontEntityItem haven't been initialized yet.");
                }
                return columnIndices;
            }
        }

        /// <summary>
        /// Returns early when the cache exists, so only the first result set ever passed here
        /// decides the ordinals.
        /// </summary>
        internal static void EnsureColumnIndices([JetBrains.Annotations.NotNull]IDataRecord resultSet)
        {
            if (columnIndices != null)
            {
                return; // Column indices have already been initialized.
            }

            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        #endregion // Column indices

        /// <summary>
        /// Builds a FrontEntityItem from the current row. It needs the cache filled and the record
        /// positioned on a row, or ColumnIndices throws.
        /// </summary>
        public static FrontEntityItem Read([JetBrains.Annotations.NotNull]IDataRecord record)
        {
            if (record == null) throw new ArgumentNullException("record");

            return new FrontEntityItem
            {
                Id = record.GetGuid(ColumnIndices.Id),
                Type = record.GetString(ColumnIndices.Type),
                Xml = record.GetString(ColumnIndices.Xml)
            };
        }

        public static IReadOnlyList<FrontEntityItem> ReadAll([JetBrains.Annotations.NotNull] SqlCeConnection connection)
        {
            if (connection == null) throw new ArgumentNullException("connection");

            // The command lives only for this read; the overload below sets every property it
            // needs.
            using (SqlCeCommand command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        public static IReadOnlyList<FrontEntityItem> ReadAll([JetBrains.Annotations.NotNull] SqlCeCommand command)
        {
            if (command == null) throw new ArgumentNullException("command");

            // These assignments override the caller's settings, so the full table is read directly
            // with no transaction.
            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            List<FrontEntityItem> result = new List<FrontEntityItem>();
            using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                // Done before the loop, because Read maps columns through the cached ordinals.
                EnsureColumnIndices(resultSet);
                // When the table has no rows, Read returns false at once and an empty list comes
                // back.
                while (resultSet.Read())
                {
                    result.Add(FrontEntityItemHelpers.Read(resultSet));
                }
            }
            return result;
        }

        public static FrontEntityItem ReadOrDefault([JetBrains.Annotations.NotNull] SqlCeConnection connection, Guid id)
        {
            if (connection == null) throw new ArgumentNullException("connection");

            // Setting IndexName to the primary key is what allows the Seek below on a TableDirect
            // command.
            using (SqlCeCommand command = new SqlCeCommand(TableName, connection) {CommandType = CommandType.TableDirect, IndexName = PkIndexName, Transaction = null})
            using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);
                // Seek positions on the first row whose key equals id; a miss yields null.
                if (!resultSet.Seek(DbSeekOptions.FirstEqual, id))
                    return null;
                // Read makes the sought row current before it is mapped.
                resultSet.Read();
                return FrontEntityItemHelpers.Read(resultSet);
            }
        }

        /// <summary>
        /// Builds a new row from the item and writes it at once with InsertChecked; the result set
        /// must be updatable and opened on this table.
        /// </summary>
        public static void Insert([JetBrains.Annotations.NotNull] FrontEntityItem frontEntityItem, [JetBrains.Annotations.NotNull] SqlCeResultSet resultSet)
        {
            if (frontEntityItem == null) throw new ArgumentNullException("frontEntityItem");
            if (resultSet == null) throw new ArgumentNullException("resultSet");

            SqlCeUpdatableRecord record = resultSet.CreateRecord();
            record.SetGuid(ColumnIndices.Id, frontEntityItem.Id);
            record.SetString(ColumnIndices.Type, frontEntityItem.Type);
            record.SetString(ColumnIndices.Xml, frontEntityItem.Xml);
            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Writes new Type and Xml into the row the caller seeked to; Id is not touched, since it
        /// is the key used for that seek.
        /// </summary>
        public static void Update([JetBrains.Annotations.NotNull] FrontEntityItem frontEntityItem, [JetBrains.Annotations.NotNull] SqlCeResultSet record)
        {
            if (frontEntityItem == null) throw new ArgumentNullException("frontEntityItem");
            if (record == null) throw new ArgumentNullException("record");

            // Without this Read after the Seek, no row would be current to set values on.
            record.Read();
            record.SetString(ColumnIndices.Type, frontEntityItem.Type);
            record.SetString(ColumnIndices.Xml, frontEntityItem.Xml);

            record.UpdateChecked();
        }

        public static void UpdateOrInsert([JetBrains.Annotations.NotNull] FrontEntityItem frontEntityItem, [JetBrains.Annotations.NotNull] SqlCeTransaction transaction)
        {
            if (frontEntityItem == null) throw new ArgumentNullException("frontEntityItem");

            // Sends the single item down the batch path as a one-element array.
            UpdateOrInsert(new[] {frontEntityItem}, transaction);
        }

        public static void UpdateOrInsert([JetBrains.Annotations.NotNull] IReadOnlyCollection<FrontEntityItem> frontEntityItems, [JetBrains.Annotations.NotNull] SqlCeTransaction transaction)
        {
            // No ids to delete and no callback; null arguments are rejected in the delegated call.
            UpdateOrInsertAndDelete(frontEntityItems, Array.Empty<Guid>(), transaction, null);
        }

        /// <summary>
        /// Example: items A (present) and B (absent), with idsToDelete holding D (present) and C
        /// (absent). A is updated and passed to onUpdate, B is inserted, D's row is deleted and C
        /// is ignored. Nothing is written when both collections are empty.
        /// </summary>
        public static void UpdateOrInsertAndDelete([JetBrains.Annotations.NotNull] IReadOnlyCollection<FrontEntityItem> frontEntityItems,
                                                   [JetBrains.Annotations.NotNull] IReadOnlyCollection<Guid> idsToDelete,
                                                   [JetBrains.Annotations.NotNull] SqlCeTransaction transaction,
                                                   [JetBrains.Annotations.CanBeNull] Action<FrontEntityItem> onUpdate = null)
        {
            if (frontEntityItems == null) throw new ArgumentNullException("frontEntityItems");
            if (idsToDelete == null) throw new ArgumentNullException("idsToDelete");
            if (transaction == null) throw new ArgumentNullException("transaction");

            // The connection comes from the transaction, cast to SqlCeConnection, and the command
            // joins that transaction, so every change here commits or rolls back with it.
            using (SqlCeCommand command = new SqlCeCommand(TableName, (SqlCeConnection) transaction.Connection, transaction) {CommandType = CommandType.TableDirect, IndexName = PkIndexName})
            using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
            {
                EnsureColumnIndices(resultSet);
                foreach (FrontEntityItem frontEntityItem in frontEntityItems)
                {
                    // A primary-key seek chooses, for each item, between updating the existing row
                    // and inserting a new one.
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, frontEntityItem.Id))
                    {
                        // update
                        FrontEntityItemHelpers.Update(frontEntityItem, resultSet);
                        // Called only after an existing row was overwritten, never after an
                        // insert.
                        if (onUpdate != null)
                        {
                            onUpdate(frontEntityItem);
                        }
                    }
                    else
                    {
                        // insert
                        FrontEntityItemHelpers.Insert(frontEntityItem, resultSet);
                    }
                }
                // Deletion follows all upserts on the same result set; ids with no matching row
                // are skipped.
                foreach (Guid id in idsToDelete)
                {
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, id))
                    {
                        resultSet.Read();
                        resultSet.Delete();
                    }
                }
            }
        }
    }
}
