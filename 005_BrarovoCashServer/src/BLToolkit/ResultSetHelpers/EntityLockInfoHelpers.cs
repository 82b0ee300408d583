/*
 * Stores lock records, which link an entity id to a user id and a terminal id, in the EntityLocks
 * table of a SQL Server Compact database, and reads them back as EntityLockInfo objects. Tables
 * are opened directly by name, and EntityId is the key sought on the PK_EntityLocks index. Every
 * path fills a static cache of the three column ordinals with EnsureColumnIndices before mapping
 * rows. Read, Insert and Update reach columns only through ColumnIndices, which throws while that
 * cache is empty. Single-row and batch upserts, and deletion by entity id, all go through
 * UpdateOrInsertAndDelete within the caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.Sync;
using System.Data.Common;
using Brarovo.CashServer.Sync.DataManager;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    internal static class EntityLockInfoHelpers
    {
        public const string TableName = "EntityLocks";
        public const string PkIndexName = "PK_EntityLocks";

        #region Column indices

        /// <summary>
        /// Ordinals of the EntityId, UserId and TerminalId columns, looked up by name once so that
        /// row access uses positions.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int EntityId;
            public readonly int UserId;
            public readonly int TerminalId;

            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                EntityId = resultSet.GetOrdinal("EntityId");
                UserId = resultSet.GetOrdinal("UserId");
                TerminalId = resultSet.GetOrdinal("TerminalId");
            }
        }

        /// <summary>
        /// Shared by all calls after the first EnsureColumnIndices; it is never reset.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for EntityLockInfo haven't been initialized yet.");
                }
                return columnIndices;
            }
        }

        /// <summary>
        /// Only the first call builds the cache. Later calls keep the ordinals taken from that
        /// first result set, whatever record they receive.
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
        /// Maps the current row, all three columns read as Guids. The record must sit on a row and
        /// the cache must be filled, or ColumnIndices throws.
        /// </summary>
        public static EntityLockInfo Read([JetBrains.Annotations.NotNull]IDataRecord record)
        {
            if (record == null) throw new ArgumentNullException("record");

            return new EntityLockInfo
            {
                EntityId = record.GetGuid(ColumnIndices.EntityId),
                UserId = record.GetGuid(ColumnIndices.UserId),
                TerminalId = record.GetGuid(ColumnIndices.TerminalId)
            };
        }

        public static IReadOnlyList<EntityLockInfo> ReadAll([JetBrains.Annotations.NotNull] SqlCeConnection connection)
        {
            if (connection == null) throw new ArgumentNullException("connection");

            // The created command belongs to this method and is disposed after the overload below
            // has read every row.
            using (SqlCeCommand command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        public static IReadOnlyList<EntityLockInfo> ReadAll([JetBrains.Annotations.NotNull] SqlCeCommand command)
        {
            if (command == null) throw new ArgumentNullException("command");

            // Whatever the caller configured is replaced, so the command always reads the full
            // EntityLocks table without a transaction.
            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            List<EntityLockInfo> result = new List<EntityLockInfo>();
            using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                // Filled before the loop, because mapping each row needs the ordinals.
                EnsureColumnIndices(resultSet);
                // The loop ends when Read returns false; with no rows, the returned list is empty.
                while (resultSet.Read())
                {
                    result.Add(EntityLockInfoHelpers.Read(resultSet));
                }
            }
            return result;
        }

        public static EntityLockInfo ReadOrDefault([JetBrains.Annotations.NotNull] SqlCeConnection connection, Guid entityId)
        {
            if (connection == null) throw new ArgumentNullException("connection");

            // The PK index is set so that Seek can locate a lock by its entity id.
            using (SqlCeCommand command = new SqlCeCommand(TableName, connection) {CommandType = CommandType.TableDirect, IndexName = PkIndexName, Transaction = null})
            using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);
                // A failed seek means no lock exists for the entity, reported as null rather than
                // as an exception.
                if (!resultSet.Seek(DbSeekOptions.FirstEqual, entityId))
                    return null;
                // After a successful seek, Read is needed to make the found row current before
                // mapping it.
                resultSet.Read();
                return EntityLockInfoHelpers.Read(resultSet);
            }
        }

        /// <summary>
        /// Creates a row from all three Guids and writes it to an updatable result set on this
        /// table; the cache must already hold that table's ordinals.
        /// </summary>
        public static void Insert([JetBrains.Annotations.NotNull] EntityLockInfo entityLockInfo, [JetBrains.Annotations.NotNull] SqlCeResultSet resultSet)
        {
            if (entityLockInfo == null) throw new ArgumentNullException("entityLockInfo");
            if (resultSet == null) throw new ArgumentNullException("resultSet");

            SqlCeUpdatableRecord record = resultSet.CreateRecord();
            record.SetGuid(ColumnIndices.EntityId, entityLockInfo.EntityId);
            record.SetGuid(ColumnIndices.UserId, entityLockInfo.UserId);
            record.SetGuid(ColumnIndices.TerminalId, entityLockInfo.TerminalId);
            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Replaces UserId and TerminalId on the row that the caller's Seek positioned on. EntityId
        /// stays, since it is the key that located the row.
        /// </summary>
        public static void Update([JetBrains.Annotations.NotNull] EntityLockInfo entityLockInfo, [JetBrains.Annotations.NotNull] SqlCeResultSet record)
        {
            if (entityLockInfo == null) throw new ArgumentNullException("entityLockInfo");
            if (record == null) throw new ArgumentNullException("record");

            // Read makes the sought row current; without it, the setters have no row to write to.
            record.Read();
            record.SetGuid(ColumnIndices.UserId, entityLockInfo.UserId);
            record.SetGuid(ColumnIndices.TerminalId, entityLockInfo.TerminalId);

            record.UpdateChecked();
        }

        public static void UpdateOrInsert([JetBrains.Annotations.NotNull] EntityLockInfo entityLockInfo, [JetBrains.Annotations.NotNull] SqlCeTransaction transaction)
        {
            if (entityLockInfo == null) throw new ArgumentNullException("entityLockInfo");

            // A single lock is wrapped in a one-element array so it follows the batch path.
            UpdateOrInsert(new[] {entityLockInfo}, transaction);
        }

        public static void UpdateOrInsert([JetBrains.Annotations.NotNull] IReadOnlyCollection<EntityLockInfo> entityLockInfos, [JetBrains.Annotations.NotNull] SqlCeTransaction transaction)
        {
            // Null checks on the collection and the transaction happen in the delegated call,
            // which gets no ids to delete and no callback.
            UpdateOrInsertAndDelete(entityLockInfos, Array.Empty<Guid>(), transaction, null);
        }

        /// <summary>
        /// Example: locks for entities A (already locked) and B (not locked), with idsToDelete
        /// holding D (locked) and C (not locked). A's user and terminal are replaced and
        /// onUpdate(A) runs, B's lock is inserted, D's lock is removed and C is skipped.
        /// </summary>
        public static void UpdateOrInsertAndDelete([JetBrains.Annotations.NotNull] IReadOnlyCollection<EntityLockInfo> entityLockInfos,
                                                   [JetBrains.Annotations.NotNull] IReadOnlyCollection<Guid> idsToDelete,
                                                   [JetBrains.Annotations.NotNull] SqlCeTransaction transaction,
                                                   [JetBrains.Annotations.CanBeNull] Action<EntityLockInfo> onUpdate = null)
        {
            if (entityLockInfos == null) throw new ArgumentNullException("entityLockInfos");
            if (idsToDelete == null) throw new ArgumentNullException("idsToDelete");
            if (transaction == null) throw new ArgumentNullException("transaction");

            // The connection is taken from the transaction and cast to SqlCeConnection, and the
            // command is enlisted in that transaction, so all changes below share its commit or
            // rollback.
            using (SqlCeCommand command = new SqlCeCommand(TableName, (SqlCeConnection) transaction.Connection, transaction) {CommandType = CommandType.TableDirect, IndexName = PkIndexName})
            using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
            {
                EnsureColumnIndices(resultSet);
                foreach (EntityLockInfo entityLockInfo in entityLockInfos)
                {
                    // Seeking by EntityId decides whether an existing lock is overwritten or a new
                    // one added.
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, entityLockInfo.EntityId))
                    {
                        // update
                        EntityLockInfoHelpers.Update(entityLockInfo, resultSet);
                        // The callback fires only when an existing lock row was overwritten.
                        if (onUpdate != null)
                        {
                            onUpdate(entityLockInfo);
                        }
                    }
                    else
                    {
                        // insert
                        EntityLockInfoHelpers.Insert(entityLockInfo, resultSet);
                    }
                }
                // Removals run after all upserts and on the same updatable result set; unknown
                // entity ids are skipped.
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
