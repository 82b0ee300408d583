/*
 * Stores SyncState rows keyed by AgentId in the SyncStates table using plain ADO.NET commands.
 * ReadAll and ReadOrDefault run SELECT queries with the command's transaction cleared. They hand
 * each row to Read, which uses column ordinals that EnsureColumnIndices caches once in a static
 * ColumnIndicesContainer. Writes go through Update and Insert on a command supplied by the caller.
 * UpdateOrInsertAndDelete tries an update for each state and inserts when the row count is not 1.
 * It then deletes the listed agent ids, all on one command bound to the caller's transaction.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Data.Entities.Common;
using Brarovo.Framework.Attributes.JetBrains;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    [DebuggerStepThrough, SuppressMessage("ReSharper", "PartialTypeWithSinglePart")]
    internal static class SyncStateHelpers
    {
        public const string TableName = "SyncStates";
        public const string PkIndexName = "PK_SyncStates";

        /// <summary>
        /// The first EnsureColumnIndices call sets this, and it lasts for the life of the process.
        /// Every later query feeding Read must return these four columns in the same positions.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                // Guards Read. Without a prior EnsureColumnIndices call, this throws instead of
                // reading by unset ordinals.
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for SyncState haven't been initialized yet.");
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
        /// Copies the four columns of the current row into a new SyncState. None of them is checked
        /// for DBNull, so each must hold a value.
        /// </summary>
        public static SyncState Read(IDataRecord record)
        {
            if (record == null) throw new ArgumentNullException("record");

            var AgentId = record.GetGuid(ColumnIndices.AgentId);
            var DatabaseId = record.GetGuid(ColumnIndices.DatabaseId);
            var MaxRevision = record.GetInt32(ColumnIndices.MaxRevision);
            var SyncRevision = record.GetInt32(ColumnIndices.SyncRevision);

            var result = new SyncState
            {
                AgentId = AgentId,
                DatabaseId = DatabaseId,
                MaxRevision = MaxRevision,
                SyncRevision = SyncRevision,
            };

            return result;
        }

        public static IReadOnlyList<SyncState> ReadAll(IDbConnection connection)
        {
            if (connection == null) throw new ArgumentNullException("connection");

            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        public static IReadOnlyList<SyncState> ReadAll(IDbCommand command)
        {
            if (command == null) throw new ArgumentNullException("command");

            // Clearing Transaction makes the SELECT run outside any transaction the command was
            // bound to.
            command.Transaction = null;
            command.CommandText = "SELECT * FROM [SyncStates]";
            var result = new List<SyncState>();
            using (var reader = command.ExecuteReader())
            {
                // Fills the ordinal cache before the first Read. This also works on an empty
                // result, which gives an empty list.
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
        /// Uses a new command, so no earlier parameters need clearing. Returns the first row read
        /// for the agent, or null when no row matches.
        /// </summary>
        public static SyncState ReadOrDefault(IDbConnection connection, Guid agentId)
        {
            if (connection == null) throw new ArgumentNullException("connection");

            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM [SyncStates] WHERE [AgentId]=@AgentId";
                command.AddParameter("AgentId", agentId, null);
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

        public static SyncState ReadOrDefault(IDbCommand command, Guid agentId)
        {
            if (command == null) throw new ArgumentNullException("command");

            command.CommandText = "SELECT * FROM [SyncStates] WHERE [AgentId]=@AgentId";
            // The command may carry parameters from earlier use, so they are cleared before
            // AgentId is added.
            command.Parameters.Clear();
            command.AddParameter("AgentId", agentId, null);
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
        public static int Insert(SyncState syncState, IDbCommand command)
        {
            if (syncState == null) throw new ArgumentNullException(nameof(syncState));
            if (command == null) throw new ArgumentNullException(nameof(command));

            command.CommandText = @"INSERT INTO [SyncStates] ([AgentId], [DatabaseId], [MaxRevision], [SyncRevision]) VALUES (@AgentId, @DatabaseId, @MaxRevision, @SyncRevision)";
            command.Parameters.Clear();

            command.AddParameter("AgentId", syncState.AgentId, null);
            command.AddParameter("DatabaseId", syncState.DatabaseId, null);
            command.AddParameter("MaxRevision", syncState.MaxRevision, null);
            command.AddParameter("SyncRevision", syncState.SyncRevision, null);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Matches on AgentId and overwrites the other three columns. UpdateOrInsertAndDelete uses
        /// the returned count to decide whether an insert is needed.
        /// </summary>
        public static int Update(SyncState syncState, IDbCommand command)
        {
            if (syncState == null) throw new ArgumentNullException(nameof(syncState));
            if (command == null) throw new ArgumentNullException(nameof(command));

            command.CommandText = @"UPDATE [SyncStates] SET [DatabaseId]=@DatabaseId, [MaxRevision]=@MaxRevision, [SyncRevision]=@SyncRevision WHERE [AgentId]=@AgentId";
            command.Parameters.Clear();

            command.AddParameter("AgentId", syncState.AgentId, null);
            command.AddParameter("DatabaseId", syncState.DatabaseId, null);
            command.AddParameter("MaxRevision", syncState.MaxRevision, null);
            command.AddParameter("SyncRevision", syncState.SyncRevision, null);

            return command.ExecuteNonQueryChecked();
        }

        public static void UpdateOrInsert(SyncState syncState, IDbTransaction transaction)
        {
            if (syncState == null) throw new ArgumentNullException(nameof(syncState));

            // Wraps the state in a one-element array. UpdateOrInsertAndDelete rejects a null
            // transaction further down.
            UpdateOrInsert(new[] { syncState }, transaction);
        }

        public static void UpdateOrInsert(IReadOnlyCollection<SyncState> syncStates, IDbTransaction transaction)
        {
            // Passes an empty delete list and no onUpdate callback.
            UpdateOrInsertAndDelete(syncStates, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Upserts run before deletes, so an AgentId that appears in both lists ends up deleted.
        /// Example: states for agents A and B, where only A has a row. Update returns 1 for A, so
        /// onUpdate receives A. B returns 0 and is inserted, and onUpdate is not called for it.
        /// Empty collections run no statements.
        /// </summary>
        public static void UpdateOrInsertAndDelete(IReadOnlyCollection<SyncState> syncStates, IReadOnlyCollection<Guid> idsToDelete, IDbTransaction transaction, Action<SyncState> onUpdate = null)
        {
            if (syncStates == null) throw new ArgumentNullException("syncStates");
            if (idsToDelete == null) throw new ArgumentNullException("idsToDelete");
            if (transaction == null) throw new ArgumentNullException("transaction");

            // The command is created on the transaction's connection and bound to the transaction,
            // so every statement below joins it. The command is disposed at the end.
            using (var command = transaction.Connection.CreateCommand())
            {
                command.Transaction = transaction;

                foreach (var syncState in syncStates)
                {
                    var updatedRows = Update(syncState, command);
                    // Any count other than 1, including 0, leads to an insert attempt for this
                    // state.
                    if (updatedRows == 1)
                    {
                        onUpdate?.Invoke(syncState);
                    }
                    else
                    {
                        Insert(syncState, command);
                    }
                }

                // Each id runs its own DELETE, and the number of rows removed is not examined.
                foreach (var id in idsToDelete)
                {
                    command.CommandText = "DELETE FROM [SyncStates] WHERE [AgentId]=@AgentId";
                    command.Parameters.Clear();
                    command.AddParameter("AgentId", id, null);

                    command.ExecuteNonQueryChecked();
                }
            }
        }

        /// <summary>
        /// Ordinals of the four SyncStates columns, looked up by name once from the first reader.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            public readonly int AgentId;

            public readonly int DatabaseId;

            public readonly int MaxRevision;

            public readonly int SyncRevision;

            public ColumnIndicesContainer(IDataRecord record)
            {
                AgentId = record.GetOrdinal("AgentId");
                DatabaseId = record.GetOrdinal("DatabaseId");
                MaxRevision = record.GetOrdinal("MaxRevision");
                SyncRevision = record.GetOrdinal("SyncRevision");
            }
        }
    }
}
