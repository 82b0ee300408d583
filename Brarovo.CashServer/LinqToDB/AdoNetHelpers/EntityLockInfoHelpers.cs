/*
 * Reads and writes rows of the EntityLocks table as EntityLockInfo objects, where each row ties an
 * entity id to a user id and a terminal id. When a reader first passes through
 * EnsureColumnIndices, the positions of the three columns are stored in a static cache, and Read
 * relies on that cache for every value. Insert and Update rewrite the text and parameters of
 * whatever command they are handed, so several statements can share one command.
 * UpdateOrInsertAndDelete runs them under one transaction: it tries an update keyed on EntityId,
 * falls back to an insert when exactly one row was not affected, and finally deletes the given
 * entity ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Sync.DataManager;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    // ReSharper disable once InconsistentNaming
    internal static class EntityLockInfoHelpers
    {
        /// <summary>
        /// These names are constants, but the SQL strings below repeat the table name literally, so
        /// both would need changing together.
        /// </summary>
        public const string TableName = @"EntityLocks";
        public const string PkIndexName = @"PK_EntityLocks";

        /// <remarks>
        /// Indices are valid (if not null) only within ADO .NET data reader where they were acquired.
        /// </remarks>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Throws InvalidOperationException when no reader has yet filled the cache, because Read
        /// cannot find its columns without it.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                {
                    throw new InvalidOperationException(@"Column indices for EntityLockInfo haven't been initialized yet.");
                }

                return columnIndices;
            }
        }

        /// <summary>
        /// Only the first call does any work; after that the stored positions are kept and every
        /// later reader reuses them.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices != null)
            {
                return;
            }

            columnIndices = new ColumnIndicesContainer(record);
        }

        /// <summary>
        /// Holds the position of each of the three columns, found by name, so SELECT * results can
        /// be read by position.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int EntityId;
            public readonly int UserId;
            public readonly int TerminalId;

            /// <summary>
            /// GetOrdinal fails for a result set that lacks EntityId, UserId or TerminalId, before
            /// any row is consumed.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                EntityId = record.GetOrdinal(@"EntityId");
                UserId = record.GetOrdinal(@"UserId");
                TerminalId = record.GetOrdinal(@"TerminalId");
            }
        }

        /// <summary>
        /// Reads the reader's current row as is; advancing the reader is the caller's job, as
        /// ReadAll and ReadOrDefault do.
        /// </summary>
        public static EntityLockInfo Read(IDataRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // All three columns are read as Guid with no NULL check, so a database NULL in any of
            // them makes GetGuid fail.
            return new EntityLockInfo
            {
                EntityId = record.GetGuid(ColumnIndices.EntityId),
                UserId = record.GetGuid(ColumnIndices.UserId),
                TerminalId = record.GetGuid(ColumnIndices.TerminalId),
            };
        }

        /// <summary>
        /// Reads all instances from database.
        /// </summary>
        public static IReadOnlyList<EntityLockInfo> ReadAll(IDbConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            // The command is disposed only after ReadAll has copied every row into its list.
            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        public static IReadOnlyList<EntityLockInfo> ReadAll(IDbCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // A command reused from a transactional write still holds that transaction, and this
            // resets it so the select runs outside it.
            command.Transaction = null;
            
            command.CommandText = @"SELECT * FROM [EntityLocks]";

            // The list is filled fully before the reader closes; with no locks stored it comes
            // back empty rather than null.
            var items = new List<EntityLockInfo>();

            using (var reader = command.ExecuteReader())
            {
                // The cache must be filled before the first Read below, since Read takes positions
                // from ColumnIndices.
                EnsureColumnIndices(reader);

                while (reader.Read())
                {
                    items.Add(Read(reader));
                }
            }

            return items;
        }

        /// <returns>
        /// An instance or null if not found.
        /// </returns>
        public static EntityLockInfo ReadOrDefault(IDbConnection connection, Guid entityId)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            // The command is newly created, so there is no earlier parameter to clear before
            // binding @EntityId.
            using (var command = connection.CreateCommand())
            {
                command.CommandText = @"SELECT * FROM [EntityLocks] WHERE [EntityId]=@EntityId";
                command.AddParameter(@"EntityId", entityId);

                command.Transaction = null;

                using (var reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);

                    // Returns the first matching lock, or null when the entity has no row in the
                    // table.
                    return reader.Read() ? Read(reader) : null;
                }
            }
        }

        /// <returns>
        /// An instance or null if not found.
        /// </returns>
        public static EntityLockInfo ReadOrDefault(IDbCommand command, Guid entityId)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = @"SELECT * FROM [EntityLocks] WHERE [EntityId]=@EntityId";

            // Parameters are cleared so a command used earlier does not end up with two @EntityId
            // entries.
            command.Parameters.Clear();
            command.AddParameter(@"EntityId", entityId);

            command.Transaction = null;

            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);

                return reader.Read() ? Read(reader) : null;
            }
        }

        /// <returns>
        /// A number of affected rows in the database.
        /// </returns>
        public static int Insert(EntityLockInfo entityLockInfo, IDbCommand command)
        {
            if (entityLockInfo == null)
            {
                throw new ArgumentNullException(nameof(entityLockInfo));
            }

            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = @"INSERT INTO [EntityLocks] ([EntityId], [UserId], [TerminalId]) VALUES (@EntityId, @UserId, @TerminalId)";

            // Clears any parameters from a previous statement on this command before binding the
            // three new ones.
            command.Parameters.Clear();
            
            command.AddParameter(@"EntityId", entityLockInfo.EntityId);
            command.AddParameter(@"UserId", entityLockInfo.UserId);
            command.AddParameter(@"TerminalId", entityLockInfo.TerminalId);

            return command.ExecuteNonQueryChecked();
        }

        /// <returns>
        /// A number of affected rows in the database.
        /// </returns>
        public static int Update(EntityLockInfo entityLockInfo, IDbCommand command)
        {
            if (entityLockInfo == null)
            {
                throw new ArgumentNullException(nameof(entityLockInfo));
            }

            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Matches on EntityId and replaces both UserId and TerminalId. A count of 0 means no
            // lock row existed for that entity, which is how UpdateOrInsertAndDelete decides to
            // insert.
            command.CommandText = @"UPDATE [EntityLocks] SET [UserId]=@UserId, [TerminalId]=@TerminalId WHERE [EntityId]=@EntityId";

            command.Parameters.Clear();

            command.AddParameter(@"EntityId", entityLockInfo.EntityId);
            command.AddParameter(@"UserId", entityLockInfo.UserId);
            command.AddParameter(@"TerminalId", entityLockInfo.TerminalId);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// The null check sits here because, once wrapped in an array, the item would be checked
        /// only later inside Update.
        /// </summary>
        public static void UpdateOrInsert(EntityLockInfo entityLockInfo, IDbTransaction transaction)
        {
            if (entityLockInfo == null)
            {
                throw new ArgumentNullException(nameof(entityLockInfo));
            }

            UpdateOrInsert(new[] { entityLockInfo }, transaction);
        }

        /// <remarks>
        /// Tries to update items. Items that were not updated are inserted into the database.
        /// </remarks>
        public static void UpdateOrInsert(IReadOnlyCollection<EntityLockInfo> entityLockInfos, IDbTransaction transaction)
        {
            // Passes an empty id list, so no rows are deleted and no callback runs.
            UpdateOrInsertAndDelete(entityLockInfos, Array.Empty<Guid>(), transaction, null);
        }

        /// <remarks>
        /// Tries to update items. Items that were not updated are inserted into the database.
        /// Items with the given ids are deleted from the database.
        /// </remarks>
        public static void UpdateOrInsertAndDelete(IReadOnlyCollection<EntityLockInfo> entityLockInfos, IReadOnlyCollection<Guid> idsToDelete, IDbTransaction transaction, Action<EntityLockInfo> onUpdate = null)
        {
            if (entityLockInfos == null)
            {
                throw new ArgumentNullException(nameof(entityLockInfos));
            }

            if (idsToDelete == null)
            {
                throw new ArgumentNullException(nameof(idsToDelete));
            }

            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            // One command, created on the transaction's connection, is reused for every statement
            // below.
            using (var command = transaction.Connection.CreateCommand())
            {
                // Binding the transaction here makes all writes in this call commit or roll back
                // together at the caller's choice.
                command.Transaction = transaction;

                foreach (var entityLockInfo in entityLockInfos)
                {
                    var cnt = Update(entityLockInfo, command);
                    // Example: a lock for an entity with no row gives cnt 0, so it is inserted; an
                    // entity that already has a row gives cnt 1, so onUpdate is called and the
                    // insert is skipped.
                    if (cnt == 1)
                    {
                        onUpdate?.Invoke(entityLockInfo);

                        continue;
                    }

                    Insert(entityLockInfo, command);
                }

                // Deletes follow all upserts, so an entity id both upserted and listed in
                // idsToDelete ends without a lock row.
                foreach (var id in idsToDelete)
                {
                    command.CommandText = @"DELETE FROM [EntityLocks] WHERE [EntityId]=@EntityId";

                    // Removes the three parameters left by the last update or insert, or the
                    // previous delete's @EntityId, before binding this delete's @EntityId.
                    command.Parameters.Clear();
                    command.AddParameter(@"EntityId", id);
                    command.ExecuteNonQueryChecked();
                }
            }
        }
    }
}
