/*
 * Maps rows of the PosAvailabilityChangedEvent table, keyed by an integer Id, to
 * PosAvailabilityChangedEvent objects and writes them back through plain ADO.NET commands. Reads
 * run SELECT * and cache column ordinals from the first reader in a static container that Read
 * depends on, so a reader must pass through EnsureColumnIndices before Read uses it. Writes reuse
 * one command inside the caller's transaction. Each event is first updated by Id and inserted
 * without its Id when the update does not touch exactly one row. The listed Ids are deleted
 * afterwards.
 */
using Brarovo.CashServer.Data;
using Brarovo.CashServer;
using Brarovo.CashServer.LinqToDB;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    internal static class PosAvailabilityChangedEventHelpers
    {
        internal const string TableName = "PosAvailabilityChangedEvent";

        internal const string PkIndexName = "PK_PosAvailabilityChangedEvent";

        // Lazily initialized
        private static ColumnIndicesContainer columnIndices = null;
        /// <summary>
        /// Read fails with InvalidOperationException until some reader has been handed to
        /// EnsureColumnIndices, which is why every read path calls that method before its first
        /// Read.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                return columnIndices
                    ?? throw new InvalidOperationException("Column indices for PosAvailabilityChangedEvent haven't been initialized yet.");
            }
        }

        /// <remarks>
        /// Should Only be invoked by the Read and ReadAll methods after executing a command that's returned a IDataRecord
        /// </remarks>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            // The first reader fixes the ordinals for the life of the process; later readers are
            // assumed to have the same column layout, which SELECT * on this one table gives.
            if (columnIndices == null)
            {
                columnIndices = new ColumnIndicesContainer(record);
            }
        }
        
        /// <exception cref="System.ArgumentNullException"><paramref name="record" /> is <see langword="null" />.</exception>
        internal static PosAvailabilityChangedEvent Read(IDataRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // CrmId is the only column checked with IsDBNull and maps DBNull to a null string. Id,
            // DateTime and Value are read directly as int, DateTime and bool, so those columns are
            // expected to be non-null.
            return new PosAvailabilityChangedEvent
            {
                Id = record.GetInt32(ColumnIndices.Id),
                DateTime = record.GetDateTime(ColumnIndices.DateTime),
                CrmId = record.IsDBNull(ColumnIndices.CrmId) ? null : record.GetString(ColumnIndices.CrmId),
                Value = record.GetBoolean(ColumnIndices.Value)
            };
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="connection" /> is <see langword="null" />.</exception>
        internal static IReadOnlyList<PosAvailabilityChangedEvent> ReadAll(IDbConnection connection)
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

        /// <param name="command">Command without parameters</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="command" /> is <see langword="null" />.</exception>
        internal static IReadOnlyList<PosAvailabilityChangedEvent> ReadAll(IDbCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Any transaction on the passed command is dropped, and the command keeps Transaction
            // null after the call returns.
            command.Transaction = null;
            command.CommandText =
        @"SELECT * FROM [PosAvailabilityChangedEvent]";

            var result = new List<PosAvailabilityChangedEvent>();

            // The list is filled completely before the reader is disposed; an empty table gives an
            // empty list, with ordinals still cached from the reader's schema.
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);

                while (reader.Read())
                {
                    result.Add(Read(reader));
                }

                return result;
            }
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="connection"></paramref> is <see langword="null" />.</exception>
        internal static PosAvailabilityChangedEvent ReadOrDefault(IDbConnection connection, int id)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            using (var command = connection.CreateCommand())
            {
                command.CommandText =
    @"SELECT * FROM [PosAvailabilityChangedEvent] WHERE [Id]=@Id";
                // The command is new, so no parameters need clearing before @Id is added.
                command.AddParameter("Id", id);
                command.Transaction = null;

                using (var reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);
                    // Returns the first row with this Id, or null when there is none.
                    return reader.Read() ? Read(reader) : null;
                }
            }
        }

        /// <param name="command">Command zeroed of parameters</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="command" /> is <see langword="null" />.</exception>
        internal static PosAvailabilityChangedEvent ReadOrDefault(IDbCommand command, int id)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText =
@"SELECT * FROM [PosAvailabilityChangedEvent] WHERE [Id]=@Id";
            // Clearing removes parameters from any earlier statement run on this command, such as
            // the four bound by Update, so only @Id is present.
            command.Parameters.Clear();
            command.AddParameter("Id", id);
            command.Transaction = null;

            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                return reader.Read() ? Read(reader) : null;
            }
        }

        /// <returns>Number of affected rows</returns>
        /// <exception cref="System.ArgumentNullException">Any of the parameters is <see langword="null" />.</exception>
        internal static int Insert(PosAvailabilityChangedEvent posAvailabilityChangedEvent, IDbCommand command)
        {
            if (posAvailabilityChangedEvent == null)
            {
                throw new ArgumentNullException(nameof(posAvailabilityChangedEvent));
            }
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Id is not among the inserted columns, so the event's own Id value is not written by
            // an insert.
            command.CommandText =
@"INSERT INTO [PosAvailabilityChangedEvent] ([DateTime], [CrmId], [Value])
VALUES (@DateTime, @CrmId, @Value)";
            command.Parameters.Clear();
            command.AddParameter("DateTime", posAvailabilityChangedEvent.DateTime);
            // A null CrmId is sent as DBNull, the inverse of the IsDBNull check in Read.
            command.AddParameter("CrmId", (object)posAvailabilityChangedEvent.CrmId ?? DBNull.Value);
            command.AddParameter("Value", posAvailabilityChangedEvent.Value);

            return command.ExecuteNonQueryChecked();
        }

        /// <returns>Number of affected rows</returns>
        /// <exception cref="System.ArgumentNullException">Any of the parameters is <see langword="null" />.</exception>
        internal static int Update(PosAvailabilityChangedEvent posAvailabilityChangedEvent, IDbCommand command)
        {
            if (posAvailabilityChangedEvent == null)
            {
                throw new ArgumentNullException(nameof(posAvailabilityChangedEvent));
            }
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Every non-key column is overwritten from the event, and Id only selects the row. An
            // Id with no row gives a count of 0.
            command.CommandText =
@"UPDATE [PosAvailabilityChangedEvent] SET [DateTime]=@DateTime, [CrmId]=@CrmId, [Value]=@Value WHERE [Id]=@Id";
            command.Parameters.Clear();
            command.AddParameter("Id", posAvailabilityChangedEvent.Id);
            command.AddParameter("DateTime", posAvailabilityChangedEvent.DateTime);
            command.AddParameter("CrmId", (object)posAvailabilityChangedEvent.CrmId ?? DBNull.Value);
            command.AddParameter("Value", posAvailabilityChangedEvent.Value);

            return command.ExecuteNonQueryChecked();
        }

        /// <exception cref="System.ArgumentNullException">Any of the parameters is <see langword="null" />.</exception>
        internal static void UpdateOrInsert(PosAvailabilityChangedEvent posAvailabilityChangedEvent, IDbTransaction transaction)
        {
            if (posAvailabilityChangedEvent == null)
            {
                throw new ArgumentNullException(nameof(posAvailabilityChangedEvent));
            }

            UpdateOrInsert(new[] { posAvailabilityChangedEvent }, transaction);
        }

        /// <exception cref="System.ArgumentNullException">Any of the parameters is <see langword="null" />.</exception>
        internal static void UpdateOrInsert(IReadOnlyCollection<PosAvailabilityChangedEvent> posAvailabilityChangedEvents, IDbTransaction transaction)
        {
            // Passes an empty delete list, so only updates and inserts happen, with no onUpdate
            // callback.
            UpdateOrInsertAndDelete(posAvailabilityChangedEvents, Array.Empty<int>(), transaction);
        }

        /// <exception cref="System.ArgumentNullException">Any of the parameters is <see langword="null" />.</exception>
        internal static void UpdateOrInsertAndDelete(
            IReadOnlyCollection<PosAvailabilityChangedEvent> posAvailabilityChangedEvents,
            IReadOnlyCollection<int> idsToDelete,
            IDbTransaction transaction,
            Action<PosAvailabilityChangedEvent> onUpdate = null)
        {
            if (posAvailabilityChangedEvents == null)
            {
                throw new ArgumentNullException(nameof(posAvailabilityChangedEvents));
            }
            if (idsToDelete == null)
            {
                throw new ArgumentNullException(nameof(idsToDelete));
            }
            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            // A single command bound to the caller's transaction is reused for every update,
            // insert and delete. Each of those steps sets new text and clears the parameters
            // before executing.
            using (var command = transaction.Connection.CreateCommand())
            {
                command.Transaction = transaction;

                foreach (var item in posAvailabilityChangedEvents)
                {
                    var updatedItemsCount = Update(item, command);
                    // Example: an event with Id 7 whose row exists makes Update return 1, so it
                    // reaches onUpdate and is not inserted. An event with Id 0 and no row 0 makes
                    // Update return 0, and it is inserted as a new row without that Id.
                    if (updatedItemsCount == 1)
                    {
                        onUpdate?.Invoke(item);
                        continue;
                    }
                    
                    Insert(item, command);

                }

                // Deletes run after all upserts, so an Id both updated and listed here ends up
                // deleted. No commit happens here, and the caller's transaction decides what
                // persists.
                foreach (var id in idsToDelete)
                {
                    command.CommandText = @"DELETE FROM [PosAvailabilityChangedEvent] WHERE [Id]=@Id";
                    command.Parameters.Clear();
                    command.AddParameter("Id", id);
                    command.ExecuteNonQueryChecked();
                }
            }
        }

        ///<remarks>Lazily initialized the first time a reading command is executed</remarks>
        internal sealed class ColumnIndicesContainer
        {
            internal readonly int Id;
            internal readonly int DateTime;
            internal readonly int CrmId;
            internal readonly int Value;

            /// <summary>
            /// Ordinals are found by column name, so only the presence of these four names matters,
            /// not their order in the table.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                Id = record.GetOrdinal("Id");
                DateTime = record.GetOrdinal("DateTime");
                CrmId = record.GetOrdinal("CrmId");
                Value = record.GetOrdinal("Value");
            }
        }
    }
}
