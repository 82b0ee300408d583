/*
 * Maps rows of the Reserves table to ReserveBuilder objects and writes Reserve entities back with
 * plain ADO.NET commands. Column ordinals are looked up once, from the first reader seen, and
 * cached in a static container that every Read call then uses. Read methods run a SELECT, make
 * sure the ordinals are cached, and convert each row, resolving user references through a
 * deserialization context. Write methods fill one reusable command, and UpdateOrInsertAndDelete
 * chains them: it tries an UPDATE, falls back to an INSERT when no row matched, and then runs
 * DELETEs, all inside the caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using Brarovo.CashServer.Data.Entities.Reserves;
using Brarovo.CashServer.EntityBuilders.Reserves;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services.Data;

using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    /// <summary>
    /// Static helpers for the Reserves table, sharing one process-wide cache of column ordinals.
    /// </summary>
    internal static class ReserveHelpers
    {
        /// <summary>
        /// Holds the ordinal of each Reserves column, resolved by column name from a live record so
        /// that Read can use fast index-based getters.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            /// <summary>
            /// Each field is a zero-based column position in the reader that built the container,
            /// not a value.
            /// </summary>
            internal readonly int Id;
            internal readonly int Created;
            internal readonly int LastChangedTerminalId;
            internal readonly int Revision;
            internal readonly int SyncRevision;
            internal readonly int LocalRevision;
            internal readonly int DateTime;
            internal readonly int ActivityType;
            internal readonly int GuestsCount;
            internal readonly int Duration;
            internal readonly int Comment;
            internal readonly int ShouldRemind;
            internal readonly int CreatedBy;
            internal readonly int ModifiedBy;
            internal readonly int Modified;
            internal readonly int GuestComing;
            internal readonly int GuestGoOut;
            internal readonly int Status;
            internal readonly int CancelCause;
            internal readonly int OrderId;
            internal readonly int ExternalId;
            internal readonly int Number;
            internal readonly int IsBanquet;
            internal readonly int CustomerId;
            internal readonly int Phone;
            internal readonly int Email;

            /// <summary>
            /// GetOrdinal resolves each name once. The CreatedBy and ModifiedBy fields map to the
            /// CreatedByUserId and ModifiedByUserId columns, so the field names differ from the
            /// column names for these two.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                Id = record.GetOrdinal("Id");
                Created = record.GetOrdinal("Created");
                LastChangedTerminalId = record.GetOrdinal("LastChangedTerminalId");
                Revision = record.GetOrdinal("Revision");
                SyncRevision = record.GetOrdinal("SyncRevision");
                LocalRevision = record.GetOrdinal("LocalRevision");
                DateTime = record.GetOrdinal("DateTime");
                ActivityType = record.GetOrdinal("ActivityType");
                GuestsCount = record.GetOrdinal("GuestsCount");
                Duration = record.GetOrdinal("Duration");
                Comment = record.GetOrdinal("Comment");
                ShouldRemind = record.GetOrdinal("ShouldRemind");
                CreatedBy = record.GetOrdinal("CreatedByUserId");
                ModifiedBy = record.GetOrdinal("ModifiedByUserId");
                Modified = record.GetOrdinal("Modified");
                GuestComing = record.GetOrdinal("GuestComing");
                GuestGoOut = record.GetOrdinal("GuestGoOut");
                Status = record.GetOrdinal("Status");
                CancelCause = record.GetOrdinal("CancelCause");
                OrderId = record.GetOrdinal("OrderId");
                ExternalId = record.GetOrdinal("ExternalId");
                Number = record.GetOrdinal("Number");
                IsBanquet = record.GetOrdinal("IsBanquet");
                CustomerId = record.GetOrdinal("CustomerId");
                Phone = record.GetOrdinal("Phone");
                Email = record.GetOrdinal("Email");
            }
        }

        internal const string TableName = "Reserves";

        internal const string PkIndexName = "PK_Reserves";

        /// <summary>
        /// Starts as null and is filled by the first EnsureColumnIndices call; it is never reset,
        /// so every later reader must expose the columns at the same positions.
        /// </summary>
        static private ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Throws instead of returning null, so calling Read before any EnsureColumnIndices call
        /// fails with a clear message and not a NullReferenceException.
        /// </summary>
        static private ColumnIndicesContainer ColumnIndices
        {
            get { return columnIndices ?? throw new InvalidOperationException("Column indices for Reserve haven't been initialized yet."); }
        }

        /// <summary>
        /// Only the first record passed in determines the cached ordinals; later calls return at
        /// once, even if their reader has a different column layout.
        /// </summary>
        static internal void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices != null)
                return;
            columnIndices = new ColumnIndicesContainer(record);
        }

        /// <summary>
        /// Converts the reader's current row into a ReserveBuilder. The caller must already have
        /// called EnsureColumnIndices and advanced the reader onto a row.
        /// </summary>
        internal static ReserveBuilder Read(IDataRecord record, IDeserializationContext deserializationContext)
        {
            if (record == null)
                throw new ArgumentNullException(nameof(record));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof(deserializationContext));

            // Nullable columns (user ids, GuestComing, GuestGoOut, Phone, Email) are checked with
            // IsDBNull first and become null. Duration goes through the mapping schema because its
            // stored form is converted to a TimeSpan there. Status and CancelCause are stored as
            // integers and cast back to their enums.
            var result = new ReserveBuilder(record.GetGuid(ColumnIndices.Id))
            {
                Created = record.GetDateTime(ColumnIndices.Created),
                LastChangedTerminalId = record.GetGuid(ColumnIndices.LastChangedTerminalId),
                Revision = record.GetInt32(ColumnIndices.Revision),
                SyncRevision = record.GetInt32(ColumnIndices.SyncRevision),
                LocalRevision = record.GetInt32(ColumnIndices.LocalRevision),
                DateTime = record.GetDateTime(ColumnIndices.DateTime),
                ActivityType = record.GetString(ColumnIndices.ActivityType),
                GuestsCount = record.GetInt32(ColumnIndices.GuestsCount),
                Duration = (TimeSpan)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.Duration), typeof(TimeSpan)),
                Comment = record.GetString(ColumnIndices.Comment),
                ShouldRemind = record.GetBoolean(ColumnIndices.ShouldRemind),
                CreatedBy = record.IsDBNull(ColumnIndices.CreatedBy) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IUser>(record.GetGuid(ColumnIndices.CreatedBy), deserializationContext),
                ModifiedBy = record.IsDBNull(ColumnIndices.ModifiedBy) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IUser>(record.GetGuid(ColumnIndices.ModifiedBy), deserializationContext),
                Modified = record.GetDateTime(ColumnIndices.Modified),
                GuestComing = record.IsDBNull(ColumnIndices.GuestComing) ? null : new DateTime?(record.GetDateTime(ColumnIndices.GuestComing)),
                GuestGoOut = record.IsDBNull(ColumnIndices.GuestGoOut) ? null : new DateTime?(record.GetDateTime(ColumnIndices.GuestGoOut)),
                Status = (ReserveStatus)record.GetInt32(ColumnIndices.Status),
                CancelCause = (ReserveCancelCause)record.GetInt32(ColumnIndices.CancelCause),
                OrderId = record.GetGuid(ColumnIndices.OrderId),
                ExternalId = record.GetGuid(ColumnIndices.ExternalId),
                Number = record.GetInt32(ColumnIndices.Number),
                IsBanquet = record.GetBoolean(ColumnIndices.IsBanquet),
                CustomerId = record.GetGuid(ColumnIndices.CustomerId),
                Phone = record.IsDBNull(ColumnIndices.Phone) ? null : record.GetString(ColumnIndices.Phone),
                Email = record.IsDBNull(ColumnIndices.Email) ? null : record.GetString(ColumnIndices.Email),
            };
            return result;
        }

        /// <summary>
        /// Convenience overload that creates a command on the connection and disposes it after the
        /// read finishes.
        /// </summary>
        internal static IReadOnlyList<ReserveBuilder> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof(deserializationContext));

            using (var command = connection.CreateCommand())
            {
                return ReadAll(command, deserializationContext);
            }
        }

        /// <summary>
        /// Reads every Reserves row into a list, which is empty when the table has no rows. The
        /// caller's command is reused: its text and transaction are overwritten.
        /// </summary>
        internal static IReadOnlyList<ReserveBuilder> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof(deserializationContext));

            // The query runs with no transaction attached, even when the command was used inside
            // one earlier.
            command.Transaction = null;
            command.CommandText = "SELECT * FROM [Reserves]";
            var results = new List<ReserveBuilder>();
            using (var record = command.ExecuteReader())
            {
                // Must run before the loop, because Read gets its ordinals from the cache this
                // fills.
                EnsureColumnIndices(record);

                while (record.Read())
                    results.Add(Read(record, deserializationContext));
                return results;
            }
        }

        /// <summary>
        /// Returns the row with the given Id, or null when no row matches. A fresh command is
        /// created here, so no stale parameters need clearing.
        /// </summary>
        internal static ReserveBuilder ReadOrDefault(IDbConnection connection, Guid id, IDeserializationContext deserializationContext)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof(deserializationContext));

            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM [Reserves] WHERE [Id]=@Id";
                command.AddParameter("Id", id);
                // The lookup runs outside any transaction, as in ReadAll.
                command.Transaction = null;
                using (var record = command.ExecuteReader())
                {
                    EnsureColumnIndices(record);

                    // Only the first row is read; because Id is the primary key, at most one row
                    // can match.
                    return record.Read() ? Read(record, deserializationContext) : null;
                }
            }
        }

        /// <summary>
        /// Same lookup as the connection overload, but on a caller-owned command, so parameters
        /// left over from earlier use are cleared first.
        /// </summary>
        internal static ReserveBuilder ReadOrDefault(IDbCommand command, Guid id, IDeserializationContext deserializationContext)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof(deserializationContext));

            command.CommandText = "SELECT * FROM [Reserves] WHERE [Id]=@Id";
            command.Parameters.Clear();
            command.AddParameter("Id", id);
            command.Transaction = null;
            using (var record = command.ExecuteReader())
            {
                EnsureColumnIndices(record);
                return record.Read() ? Read(record, deserializationContext) : null;
            }
        }

        /// <summary>
        /// Adds one row with every column taken from the entity and returns the result of
        /// ExecuteNonQueryChecked. Parameters are cleared first so the same command can be reused
        /// across calls.
        /// </summary>
        internal static int Insert(Reserve reserve, IDbCommand command)
        {
            if (reserve == null)
                throw new ArgumentNullException(nameof(reserve));
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            command.CommandText = "INSERT INTO [Reserves] ([Id], [Created], [LastChangedTerminalId], [Revision], [SyncRevision], [LocalRevision], [DateTime], [ActivityType], [GuestsCount], [Duration], [Comment], [ShouldRemind], [CreatedByUserId], [ModifiedByUserId], [Modified], [GuestComing], [GuestGoOut], [Status], [CancelCause], [OrderId], [ExternalId], [Number], [IsBanquet], [CustomerId], [Phone], [Email]) VALUES (@Id, @Created, @LastChangedTerminalId, @Revision, @SyncRevision, @LocalRevision, @DateTime, @ActivityType, @GuestsCount, @Duration, @Comment, @ShouldRemind, @CreatedByUserId, @ModifiedByUserId, @Modified, @GuestComing, @GuestGoOut, @Status, @CancelCause, @OrderId, @ExternalId, @Number, @IsBanquet, @CustomerId, @Phone, @Email)";
            command.Parameters.Clear();
            command.AddParameter("Id", reserve.Id);
            command.AddParameter("Created", reserve.Created);
            command.AddParameter("LastChangedTerminalId", reserve.LastChangedTerminalId);
            command.AddParameter("Revision", reserve.Revision);
            command.AddParameter("SyncRevision", reserve.SyncRevision);
            command.AddParameter("LocalRevision", reserve.LocalRevision);
            command.AddParameter("DateTime", reserve.DateTime);
            command.AddParameter("ActivityType", reserve.ActivityType);
            command.AddParameter("GuestsCount", reserve.GuestsCount);
            // Duration is converted by the mapping schema so that it is stored in the same form
            // Read converts back from.
            command.AddParameter("Duration", CashServerMappingSchema.Instance.ConvertParameterValue(reserve.Duration, typeof(TimeSpan)));
            command.AddParameter("Comment", reserve.Comment);
            command.AddParameter("ShouldRemind", reserve.ShouldRemind);
            // A missing user, time, phone or email is sent as DBNull.Value, because a plain null
            // parameter value would not be written as SQL NULL.
            command.AddParameter("CreatedByUserId", reserve.CreatedBy?.Id ?? (object)DBNull.Value);
            command.AddParameter("ModifiedByUserId", reserve.ModifiedBy?.Id ?? (object)DBNull.Value);
            command.AddParameter("Modified", reserve.Modified);
            command.AddParameter("GuestComing", reserve.GuestComing ?? (object)DBNull.Value);
            command.AddParameter("GuestGoOut", reserve.GuestGoOut ?? (object)DBNull.Value);
            // Enums are written as their integer values, matching the GetInt32 casts in Read.
            command.AddParameter("Status", (int)reserve.Status);
            command.AddParameter("CancelCause", (int)reserve.CancelCause);
            command.AddParameter("OrderId", reserve.OrderId);
            command.AddParameter("ExternalId", reserve.ExternalId);
            command.AddParameter("Number", reserve.Number);
            command.AddParameter("IsBanquet", reserve.IsBanquet);
            command.AddParameter("CustomerId", reserve.CustomerId);
            command.AddParameter("Phone", reserve.Phone ?? (object)DBNull.Value);
            command.AddParameter("Email", reserve.Email ?? (object)DBNull.Value);
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Overwrites every non-key column of the row whose Id matches. The returned count is what
        /// UpdateOrInsertAndDelete uses to tell whether the row existed.
        /// </summary>
        internal static int Update(Reserve reserve, IDbCommand command)
        {
            if (reserve == null)
                throw new ArgumentNullException(nameof(reserve));
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            // Id appears only in the WHERE clause, so an update never changes a row's key.
            command.CommandText = "UPDATE [Reserves] SET [Created]=@Created, [LastChangedTerminalId]=@LastChangedTerminalId, [Revision]=@Revision, [SyncRevision]=@SyncRevision, [LocalRevision]=@LocalRevision, [DateTime]=@DateTime, [ActivityType]=@ActivityType, [GuestsCount]=@GuestsCount, [Duration]=@Duration, [Comment]=@Comment, [ShouldRemind]=@ShouldRemind, [CreatedByUserId]=@CreatedByUserId, [ModifiedByUserId]=@ModifiedByUserId, [Modified]=@Modified, [GuestComing]=@GuestComing, [GuestGoOut]=@GuestGoOut, [Status]=@Status, [CancelCause]=@CancelCause, [OrderId]=@OrderId, [ExternalId]=@ExternalId, [Number]=@Number, [IsBanquet]=@IsBanquet, [CustomerId]=@CustomerId, [Phone]=@Phone, [Email]=@Email WHERE [Id]=@Id";
            command.Parameters.Clear();
            command.AddParameter("Id", reserve.Id);
            command.AddParameter("Created", reserve.Created);
            command.AddParameter("LastChangedTerminalId", reserve.LastChangedTerminalId);
            command.AddParameter("Revision", reserve.Revision);
            command.AddParameter("SyncRevision", reserve.SyncRevision);
            command.AddParameter("LocalRevision", reserve.LocalRevision);
            command.AddParameter("DateTime", reserve.DateTime);
            command.AddParameter("ActivityType", reserve.ActivityType);
            command.AddParameter("GuestsCount", reserve.GuestsCount);
            command.AddParameter("Duration", CashServerMappingSchema.Instance.ConvertParameterValue(reserve.Duration, typeof(TimeSpan)));
            command.AddParameter("Comment", reserve.Comment);
            command.AddParameter("ShouldRemind", reserve.ShouldRemind);
            command.AddParameter("CreatedByUserId", reserve.CreatedBy?.Id ?? (object)DBNull.Value);
            command.AddParameter("ModifiedByUserId", reserve.ModifiedBy?.Id ?? (object)DBNull.Value);
            command.AddParameter("Modified", reserve.Modified);
            command.AddParameter("GuestComing", reserve.GuestComing ?? (object)DBNull.Value);
            command.AddParameter("GuestGoOut", reserve.GuestGoOut ?? (object)DBNull.Value);
            command.AddParameter("Status", (int)reserve.Status);
            command.AddParameter("CancelCause", (int)reserve.CancelCause);
            command.AddParameter("OrderId", reserve.OrderId);
            command.AddParameter("ExternalId", reserve.ExternalId);
            command.AddParameter("Number", reserve.Number);
            command.AddParameter("IsBanquet", reserve.IsBanquet);
            command.AddParameter("CustomerId", reserve.CustomerId);
            command.AddParameter("Phone", reserve.Phone ?? (object)DBNull.Value);
            command.AddParameter("Email", reserve.Email ?? (object)DBNull.Value);
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Single-entity wrapper that wraps the reserve in a one-element array and runs the batch
        /// upsert in the given transaction.
        /// </summary>
        internal static void UpdateOrInsert(Reserve reserve, IDbTransaction transaction)
        {
            if (reserve == null)
                throw new ArgumentNullException(nameof(reserve));
            UpdateOrInsert(new[] { reserve }, transaction);
        }

        /// <summary>
        /// Batch upsert with nothing to delete, done by passing an empty id list.
        /// </summary>
        internal static void UpdateOrInsert(IReadOnlyCollection<Reserve> reserves, IDbTransaction transaction)
        {
            UpdateOrInsertAndDelete(reserves, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Upserts each reserve and then deletes the given ids, all on one command bound to the
        /// transaction. onUpdate is called only for reserves that already existed. Because deletes
        /// run last, an id that is both upserted and listed for deletion ends up deleted.
        /// </summary>
        internal static void UpdateOrInsertAndDelete(IReadOnlyCollection<Reserve> reserves, IReadOnlyCollection<Guid> idsToDelete, IDbTransaction transaction, Action<Reserve> onUpdate = null)
        {
            if (reserves == null)
                throw new ArgumentNullException(nameof(reserves));
            if (idsToDelete == null)
                throw new ArgumentNullException(nameof(idsToDelete));
            if (transaction == null)
                throw new ArgumentNullException(nameof(transaction));

            // The command comes from the transaction's own connection, so every statement it runs
            // takes part in that transaction.
            using (var command = transaction.Connection.CreateCommand())
            {
                command.Transaction = transaction;
                foreach (var reserve in reserves)
                {
                    // An affected-row count of 1 means the row existed. For example, a reserve
                    // that is not yet in the table updates 0 rows, so it is inserted and onUpdate
                    // is not called for it.
                    if (Update(reserve, command) == 1)
                        onUpdate?.Invoke(reserve);
                    else
                        Insert(reserve, command);
                }
                foreach (var id in idsToDelete)
                {
                    // The command is shared with the upserts above, so its text and parameters are
                    // reset for each delete.
                    command.CommandText = "DELETE FROM [Reserves] WHERE [Id]=@Id";
                    command.Parameters.Clear();
                    command.AddParameter("Id", id);
                    command.ExecuteNonQueryChecked();
                }
            }
        }
    }
}
