/*
 * Reads and writes rows of the Entities table in a SQL Server Compact database as EntityItem
 * objects, using TableDirect commands that open the table by name rather than through SQL text.
 * Every read or write path first calls EnsureColumnIndices on the opened result set. That call
 * caches the ordinals of the Id, Type and Xml columns in a static container, and Read, Insert and
 * Update then find columns only through ColumnIndices, which throws until the cache is filled.
 * Lookups by key seek on the PK_Entities index. Both UpdateOrInsert overloads funnel into
 * UpdateOrInsertAndDelete, which works on one updatable result set inside the caller's
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.Data;
using System.Data.Common;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    internal static class EntityItemHelpers
    {
        public const string TableName = "Entities";
        public const string PkIndexName = "PK_Entities";

        #region Column indices

        /// <summary>
        /// Holds the column ordinals found by name in one result set, so that per-row reads and
        /// writes can use integer positions.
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
        /// Filled by the first EnsureColumnIndices call and then shared by every later read and
        /// write on this table.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for EntityItem haven't been initialized yet.");
                }
                return columnIndices;
            }
        }

        /// <summary>
        /// Builds the cache from the first result set it is given. Later calls return at once
        /// without looking at the passed record, so the ordinals stay those of that first opening.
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
        /// Maps the current row to a new EntityItem. The record must already be positioned on a row
        /// and the cache must be filled, or ColumnIndices throws InvalidOperationException.
        /// </summary>
        public static EntityItem Read([JetBrains.Annotations.NotNull]IDataRecord record)
        {
            if (record == null) throw new ArgumentNullException("record");

            return new EntityItem
            {
                Id = record.GetGuid(ColumnIndices.Id),
                Type = record.GetString(ColumnIndices.Type),
                Xml = record.GetString(ColumnIndices.Xml)
            };
        }

        public static IReadOnlyList<EntityItem> ReadAll([JetBrains.Annotations.NotNull] SqlCeConnection connection)
        {
            if (connection == null) throw new ArgumentNullException("connection");

            // The command is disposed when the read finishes; ReadAll(command) reconfigures it
            // fully for a direct table read.
            using (SqlCeCommand command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        public static IReadOnlyList<EntityItem> ReadAll([JetBrains.Annotations.NotNull] SqlCeCommand command)
        {
            if (command == null) throw new ArgumentNullException("command");

            // Clearing Transaction and setting TableDirect overwrite whatever the caller set, so
            // any command passed in reads the whole table outside a transaction.
            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            List<EntityItem> result = new List<EntityItem>();
            using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                // The cache must be filled before the first row is mapped, because Read relies on
                // ColumnIndices.
                EnsureColumnIndices(resultSet);
                // Read returns false after the last row, so an empty table yields an empty list.
                while (resultSet.Read())
                {
                    result.Add(EntityItemHelpers.Read(resultSet));
                }
            }
            return result;
        }

        public static EntityItem ReadOrDefault([JetBrains.Annotations.NotNull] SqlCeConnection connection, Guid id)
        {
            if (connection == null) throw new ArgumentNullException("connection");

            // Naming the primary key index is what makes the Seek below possible on a TableDirect
            // command.
            using (SqlCeCommand command = new SqlCeCommand(TableName, connection) {CommandType = CommandType.TableDirect, IndexName = PkIndexName, Transaction = null})
            using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);
                // Seek only positions the cursor on the first row whose key equals id; when no row
                // matches, the method returns null.
                if (!resultSet.Seek(DbSeekOptions.FirstEqual, id))
                    return null;
                // Read moves onto the sought row so that its values can be fetched.
                resultSet.Read();
                return EntityItemHelpers.Read(resultSet);
            }
        }

        /// <summary>
        /// Adds a new row built from the item to an updatable result set opened on this table;
        /// InsertChecked writes it at once.
        /// </summary>
        public static void Insert([JetBrains.Annotations.NotNull] EntityItem entityItem, [JetBrains.Annotations.NotNull] SqlCeResultSet resultSet)
        {
            if (entityItem == null) throw new ArgumentNullException("entityItem");
            if (resultSet == null) throw new ArgumentNullException("resultSet");

            SqlCeUpdatableRecord record = resultSet.CreateRecord();
            record.SetGuid(ColumnIndices.Id, entityItem.Id);
            record.SetString(ColumnIndices.Type, entityItem.Type);
            record.SetString(ColumnIndices.Xml, entityItem.Xml);
            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Overwrites Type and Xml of the row that the caller's Seek found. Id is left unchanged,
        /// since it is the key that was sought.
        /// </summary>
        public static void Update([JetBrains.Annotations.NotNull] EntityItem entityItem, [JetBrains.Annotations.NotNull] SqlCeResultSet record)
        {
            if (entityItem == null) throw new ArgumentNullException("entityItem");
            if (record == null) throw new ArgumentNullException("record");

            // Read must follow the Seek so the cursor lands on the found row before values are
            // set.
            record.Read();
            record.SetString(ColumnIndices.Type, entityItem.Type);
            record.SetString(ColumnIndices.Xml, entityItem.Xml);

            record.UpdateChecked();
        }

        public static void UpdateOrInsert([JetBrains.Annotations.NotNull] EntityItem entityItem, [JetBrains.Annotations.NotNull] SqlCeTransaction transaction)
        {
            if (entityItem == null) throw new ArgumentNullException("entityItem");

            // Wraps the single item in a one-element array and reuses the collection path.
            UpdateOrInsert(new[] {entityItem}, transaction);
        }

        public static void UpdateOrInsert([JetBrains.Annotations.NotNull] IReadOnlyCollection<EntityItem> entityItems, [JetBrains.Annotations.NotNull] SqlCeTransaction transaction)
        {
            // A null collection is rejected by UpdateOrInsertAndDelete, which this delegates to
            // with nothing to delete and no callback.
            UpdateOrInsertAndDelete(entityItems, Array.Empty<Guid>(), transaction, null);
        }

        /// <summary>
        /// Example: items A (present in the table) and B (absent), with idsToDelete holding D
        /// (present) and C (absent). A's row gets the new Type and Xml and onUpdate(A) runs, B is
        /// inserted, D's row is deleted and C is skipped. Empty collections write nothing.
        /// </summary>
        public static void UpdateOrInsertAndDelete([JetBrains.Annotations.NotNull] IReadOnlyCollection<EntityItem> entityItems,
                                                   [JetBrains.Annotations.NotNull] IReadOnlyCollection<Guid> idsToDelete,
                                                   [JetBrains.Annotations.NotNull] SqlCeTransaction transaction,
                                                   [JetBrains.Annotations.CanBeNull] Action<EntityItem> onUpdate = null)
        {
            if (entityItems == null) throw new ArgumentNullException("entityItems");
            if (idsToDelete == null) throw new ArgumentNullException("idsToDelete");
            if (transaction == null) throw new ArgumentNullException("transaction");

            // The command uses the transaction's connection, cast to SqlCeConnection, and joins
            // the transaction, so every write here commits or rolls back with it.
            using (SqlCeCommand command = new SqlCeCommand(TableName, (SqlCeConnection) transaction.Connection, transaction) {CommandType = CommandType.TableDirect, IndexName = PkIndexName})
            using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
            {
                EnsureColumnIndices(resultSet);
                foreach (EntityItem entityItem in entityItems)
                {
                    // A seek by primary key decides, for each item, between updating the existing
                    // row and inserting a new one.
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, entityItem.Id))
                    {
                        // update
                        EntityItemHelpers.Update(entityItem, resultSet);
                        // onUpdate runs only for items that replaced an existing row, never for
                        // inserts.
                        if (onUpdate != null)
                        {
                            onUpdate(entityItem);
                        }
                    }
                    else
                    {
                        // insert
                        EntityItemHelpers.Insert(entityItem, resultSet);
                    }
                }
                // Deletes run after all upserts on the same result set; ids that have no row are
                // ignored.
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
