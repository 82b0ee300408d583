/*
 * Keeps locked entity ids in the TerminalLocks table, one EntityId per row, using plain ADO.NET
 * commands. Reads run with the command's transaction cleared and go through Read. Read uses an
 * EntityId ordinal that EnsureColumnIndices caches once in a static ColumnIndicesContainer.
 * UpdateOrInsertAndDelete adds each given lock that has no row yet and then removes the listed
 * ids. All of it runs on one command bound to the caller's transaction.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Sync.DataManager;
using Brarovo.Framework.Attributes.JetBrains;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    [DebuggerStepThrough, SuppressMessage("ReSharper", "PartialTypeWithSinglePart")]
    internal static class TerminalLockInfoHelpers
    {
        public const string TableName = "TerminalLocks";
        public const string PkIndexName = "PK_TerminalLocks";

        /// <summary>
        /// Set by the first EnsureColumnIndices call and never reset, so the first reader's
        /// EntityId position is reused for every later read.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                // Read fails here if no reader has been passed to EnsureColumnIndices yet.
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for TerminalLockInfo haven't been initialized yet.");
                }
                return columnIndices;
            }
        }

        [AssertionMethod]
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices != null) return;

            columnIndices = new ColumnIndicesContainer(record);
        }

        /// <summary>
        /// Builds a TerminalLockInfo from the EntityId of the current row. The column is read
        /// without a DBNull check.
        /// </summary>
        public static TerminalLockInfo Read(IDataRecord record)
        {
            if (record == null) throw new ArgumentNullException("record");

            var EntityId = record.GetGuid(ColumnIndices.EntityId);

            var result = new TerminalLockInfo
            {
                EntityId = EntityId,
            };

            return result;
        }

        public static IReadOnlyList<TerminalLockInfo> ReadAll(IDbConnection connection)
        {
            if (connection == null) throw new ArgumentNullException("connection");

            // The command is disposed after the list has been filled.
            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        public static IReadOnlyList<TerminalLockInfo> ReadAll(IDbCommand command)
        {
            if (command == null) throw new ArgumentNullException("command");

            command.Transaction = null;
            command.CommandText = "SELECT * FROM [TerminalLocks]";
            var result = new List<TerminalLockInfo>();
            using (var reader = command.ExecuteReader())
            {
                // Fills the ordinal cache before the first Read, even when the table has no rows.
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    var entity = Read(reader);
                    result.Add(entity);
                }
            }
            return result;
        }

        /// <summary>
        /// Uses a new command, so no parameters need clearing. Returns the first matching row, or
        /// null when the id has no lock row.
        /// </summary>
        public static TerminalLockInfo ReadOrDefault(IDbConnection connection, Guid entityId)
        {
            if (connection == null) throw new ArgumentNullException("connection");

            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM [TerminalLocks] WHERE [EntityId]=@EntityId";
                command.AddParameter("EntityId", entityId, null);
                command.Transaction = null;

                using (var reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);
                    if (reader.Read())
                    {
                        return Read(reader);
                    }
                    return null;
                }
            }
        }

        public static TerminalLockInfo ReadOrDefault(IDbCommand command, Guid entityId)
        {
            if (command == null) throw new ArgumentNullException("command");

            command.CommandText = "SELECT * FROM [TerminalLocks] WHERE [EntityId]=@EntityId";
            // Parameters left from earlier use of the command are removed before EntityId is
            // added.
            command.Parameters.Clear();
            command.AddParameter("EntityId", entityId, null);
            command.Transaction = null;

            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                if (reader.Read())
                {
                    return Read(reader);
                }
                return null;
            }
        }

        /// <summary>
        /// Replaces the command's text and parameters but keeps its connection and transaction.
        /// Returns the value of ExecuteNonQueryChecked.
        /// </summary>
        public static int Insert(TerminalLockInfo terminalLockInfo, IDbCommand command)
        {
            if (terminalLockInfo == null) throw new ArgumentNullException(nameof(terminalLockInfo));
            if (command == null) throw new ArgumentNullException(nameof(command));

            command.CommandText = @"INSERT INTO [TerminalLocks] ([EntityId]) VALUES (@EntityId)";
            command.Parameters.Clear();

            command.AddParameter("EntityId", terminalLockInfo.EntityId, null);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// The statement sets EntityId to its own value, so no data changes. Its row count shows
        /// whether the lock row already exists, and UpdateOrInsertAndDelete relies on that count.
        /// </summary>
        public static int Update(TerminalLockInfo terminalLockInfo, IDbCommand command)
        {
            if (terminalLockInfo == null) throw new ArgumentNullException(nameof(terminalLockInfo));
            if (command == null) throw new ArgumentNullException(nameof(command));

            command.CommandText = @"UPDATE [TerminalLocks] SET [EntityId]=@EntityId WHERE [EntityId]=@EntityId";
            command.Parameters.Clear();

            command.AddParameter("EntityId", terminalLockInfo.EntityId, null);

            return command.ExecuteNonQueryChecked();
        }

        public static void UpdateOrInsert(TerminalLockInfo terminalLockInfo, IDbTransaction transaction)
        {
            if (terminalLockInfo == null) throw new ArgumentNullException(nameof(terminalLockInfo));

            // Wraps the single lock in an array and upserts it with no deletions.
            UpdateOrInsert(new[] { terminalLockInfo }, transaction);
        }

        public static void UpdateOrInsert(IReadOnlyCollection<TerminalLockInfo> terminalLockInfos, IDbTransaction transaction)
        {
            UpdateOrInsertAndDelete(terminalLockInfos, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Example: ids X, which is already locked, and Y, which is not. X's update matches one
        /// row, so onUpdate receives X. Y matches none and is inserted. Deletes run after all
        /// upserts, so an id in both lists ends up removed.
        /// </summary>
        public static void UpdateOrInsertAndDelete(IReadOnlyCollection<TerminalLockInfo> terminalLockInfos, IReadOnlyCollection<Guid> idsToDelete, IDbTransaction transaction, Action<TerminalLockInfo> onUpdate = null)
        {
            if (terminalLockInfos == null) throw new ArgumentNullException("terminalLockInfos");
            if (idsToDelete == null) throw new ArgumentNullException("idsToDelete");
            if (transaction == null) throw new ArgumentNullException("transaction");

            // Every statement runs on this one command, bound to the caller's transaction.
            using (var command = transaction.Connection.CreateCommand())
            {
                command.Transaction = transaction;

                foreach (var terminalLockInfo in terminalLockInfos)
                {
                    var updatedRows = Update(terminalLockInfo, command);
                    if (updatedRows == 1)
                    {
                        onUpdate?.Invoke(terminalLockInfo);
                    }
                    else
                    {
                        Insert(terminalLockInfo, command);
                    }
                }

                // Each id is deleted with its own statement, and a missing row is not singled out.
                foreach (var id in idsToDelete)
                {
                    command.CommandText = "DELETE FROM [TerminalLocks] WHERE [EntityId]=@EntityId";
                    command.Parameters.Clear();
                    command.AddParameter("EntityId", id, null);

                    command.ExecuteNonQueryChecked();
                }
            }
        }

        /// <summary>
        /// Caches the ordinal of the single EntityId column.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            public readonly int EntityId;

            public ColumnIndicesContainer(IDataRecord record)
            {
                EntityId = record.GetOrdinal("EntityId");
            }
        }
    }
}
