/*
 * Maps rows of the CloseSessionEvents table to CloseSessionEvent objects and back using plain
 * ADO.NET commands. Column ordinals are resolved from the first opened reader and cached in a
 * static container that every Read call depends on, so EnsureColumnIndices must run before Read;
 * ReadAll and ReadOrDefault both do this themselves. Insert and Update replace the text and
 * parameters of a command the caller may reuse. UpdateOrInsertAndDelete chains them inside a
 * caller's transaction: it tries an update, inserts when the update does not report exactly one
 * affected row, then deletes the given ids. Null members are written as DBNull and DBNull columns
 * are read back as null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    internal static class CloseSessionEventHelpers
    {
        /// <summary>
        /// The SQL texts below spell the table name literally, so changing this constant does not
        /// change the statements.
        /// </summary>
        internal const string TableName = "CloseSessionEvents";

        internal const string PkIndexName = "PK_CloseSessionEvents";

        /// <summary>
        /// Holds one ordinal per table column, so each row is read by position instead of looking
        /// up every column by name on every row.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {           
            internal readonly int Id;

            internal readonly int Date;

            internal readonly int User;

            internal readonly int SessionId;

            internal readonly int SessionNumber;

            internal readonly int FiscalNumber;

            internal readonly int CashRegNumber;

            internal readonly int CashRegSerial;

            internal readonly int OpenDate;

            internal readonly int CloseDate;

            internal readonly int Manager;

            internal readonly int ResponsibleUser;

            internal readonly int SessionStartCash;

            internal readonly int PayOrders;

            internal readonly int SumWriteoffOrders;

            internal readonly int SalesCash;

            internal readonly int SalesCredit;

            internal readonly int SalesCard;

            internal readonly int PayIn;

            internal readonly int PayOut;

            internal readonly int PayIncome;

            internal readonly int CashRemain;

            internal readonly int CashDiff;

            internal readonly int TaxpayerIdNumber;
            /// <summary>
            /// IDataRecord.GetOrdinal throws when a name is not in the result set, so building this
            /// container fails at once if any of these columns is missing from the query.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                Id = record.GetOrdinal("id");
                Date = record.GetOrdinal("Date");
                User = record.GetOrdinal("User");
                SessionId = record.GetOrdinal("SessionId");
                SessionNumber = record.GetOrdinal("SessionNumber");
                FiscalNumber = record.GetOrdinal("FiscalNumber");
                CashRegNumber = record.GetOrdinal("CashRegNumber");
                CashRegSerial = record.GetOrdinal("CashRegSerial");
                OpenDate = record.GetOrdinal("OpenDate");
                CloseDate = record.GetOrdinal("CloseDate");
                Manager = record.GetOrdinal("Manager");
                ResponsibleUser = record.GetOrdinal("ResponsibleUser");
                SessionStartCash = record.GetOrdinal("SessionStartCash");
                PayOrders = record.GetOrdinal("PayOrders");
                SumWriteoffOrders = record.GetOrdinal("SumWriteoffOrders");
                SalesCash = record.GetOrdinal("SalesCash");
                SalesCredit = record.GetOrdinal("SalesCredit");
                SalesCard = record.GetOrdinal("SalesCard");
                PayIn = record.GetOrdinal("PayIn");
                PayOut = record.GetOrdinal("PayOut");
                PayIncome = record.GetOrdinal("PayIncome");
                CashRemain = record.GetOrdinal("CashRemain");
                CashDiff = record.GetOrdinal("CashDiff");
                TaxpayerIdNumber = record.GetOrdinal("TaxpayerIdNumber");
            }
        }

        /// <summary>
        /// Shared by all callers and filled only once, so it relies on every later reader returning
        /// the columns in the same order as the first reader did.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;
        /// <summary>
        /// Throws InvalidOperationException when Read runs before any EnsureColumnIndices call has
        /// filled the cache.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices => columnIndices ?? throw new InvalidOperationException($"Column indices for {nameof(CloseSessionEvent)} haven't been initialized yet.");

        internal static void EnsureColumnIndices(IDataRecord record)
        {
            // There is no lock, so two concurrent first calls may each build a container, and the
            // later assignment replaces the earlier one.
            if (columnIndices == null)
                columnIndices = new ColumnIndicesContainer(record);
        }

        /// <summary>
        /// Reads only the row the reader is currently on and does not advance it. User columns hold
        /// Guids that CashServerMappingSchema turns into IUser objects with the given context.
        /// Nullable columns are checked with IsDBNull first, because the typed getters throw on
        /// DBNull. Columns read without that check throw if they ever hold NULL.
        /// </summary>
        internal static CloseSessionEvent Read(IDataRecord record, IDeserializationContext deserializationContext)
        {
            if (record == null) throw new ArgumentNullException(nameof(record));
            if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));

            // For example, a row with Manager and CloseDate set to NULL yields Manager == null and
            // CloseDate == null, while every other member takes the column value.
            var closeSessionEvent = new CloseSessionEvent
            {
                Id = record.GetGuid(ColumnIndices.Id),
                Date = record.GetDateTime(ColumnIndices.Date),
                User = record.IsDBNull(ColumnIndices.User) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IUser>(record.GetGuid(ColumnIndices.User), deserializationContext),
                SessionId = record.GetGuid(ColumnIndices.SessionId),
                SessionNumber = record.GetInt32(ColumnIndices.SessionNumber),
                FiscalNumber = record.IsDBNull(ColumnIndices.FiscalNumber) ? (int?)null : record.GetInt32(ColumnIndices.FiscalNumber),
                CashRegNumber = record.GetInt32(ColumnIndices.CashRegNumber),
                CashRegSerial = record.IsDBNull(ColumnIndices.CashRegSerial) ? null : record.GetString(ColumnIndices.CashRegSerial),
                OpenDate = record.GetDateTime(ColumnIndices.OpenDate),
                CloseDate = record.IsDBNull(ColumnIndices.CloseDate) ? (DateTime?)null : record.GetDateTime(ColumnIndices.CloseDate),
                Manager = record.IsDBNull(ColumnIndices.Manager) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IUser>(record.GetGuid(ColumnIndices.Manager), deserializationContext),
                ResponsibleUser = record.IsDBNull(ColumnIndices.ResponsibleUser) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IUser>(record.GetGuid(ColumnIndices.ResponsibleUser), deserializationContext),
                SessionStartCash = record.GetDecimal(ColumnIndices.SessionStartCash),
                PayOrders = record.GetDecimal(ColumnIndices.PayOrders),
                SumWriteoffOrders = record.GetDecimal(ColumnIndices.SumWriteoffOrders),
                SalesCash = record.GetDecimal(ColumnIndices.SalesCash),
                SalesCredit = record.GetDecimal(ColumnIndices.SalesCredit),
                SalesCard = record.GetDecimal(ColumnIndices.SalesCard),
                PayIn = record.GetDecimal(ColumnIndices.PayIn),
                PayOut = record.GetDecimal(ColumnIndices.PayOut),
                PayIncome = record.GetDecimal(ColumnIndices.PayIncome),
                CashRemain = record.IsDBNull(ColumnIndices.CashRemain) ? (decimal?)null : record.GetDecimal(ColumnIndices.CashRemain),
                CashDiff = record.GetDecimal(ColumnIndices.CashDiff),
                TaxpayerIdNumber = record.IsDBNull(ColumnIndices.TaxpayerIdNumber) ? null : record.GetString(ColumnIndices.TaxpayerIdNumber),
            };
            return closeSessionEvent;
        }

        /// <summary>
        /// Creates its own command and disposes it after the reader is drained, so the returned
        /// list is complete and no longer tied to the connection.
        /// </summary>
        internal static IReadOnlyList<CloseSessionEvent> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));

            using (var command = connection.CreateCommand())
                return ReadAll(command, deserializationContext);
        }

        internal static IReadOnlyList<CloseSessionEvent> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));

            // Clears any transaction left on a reused command, so the query runs without one.
            command.Transaction = null;
            command.CommandText = "SELECT * FROM [CloseSessionEvents]";

            var closeSessionEvents = new List<CloseSessionEvent>();
            using (var reader = command.ExecuteReader())
            {
                // Ordinals are available as soon as the reader opens, even with no rows. An empty
                // table therefore still fills the cache and returns an empty list.
                EnsureColumnIndices(reader);
                while (reader.Read())
                    closeSessionEvents.Add(Read(reader, deserializationContext));

                return closeSessionEvents;
            }
        }

        /// <summary>
        /// Returns null when no row has the id. Only the first matching row is read.
        /// </summary>
        internal static CloseSessionEvent ReadOrDefault(IDbConnection connection, Guid id, IDeserializationContext deserializationContext)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));

            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM [CloseSessionEvents] WHERE [id]=@id";

                command.AddParameter("id", id);
                // The command is new here, so unlike the overload below it has no earlier
                // parameters to clear.
                command.Transaction = null;

                using (var reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);
                    return reader.Read() ? Read(reader, deserializationContext) : null;
                }
            }
        }

        /// <summary>
        /// Variant for a command the caller reuses. Its text and parameters are replaced, and its
        /// transaction is cleared before the query runs.
        /// </summary>
        internal static CloseSessionEvent ReadOrDefault(IDbCommand command, Guid id, IDeserializationContext deserializationContext)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));

            command.CommandText = "SELECT * FROM [CloseSessionEvents] WHERE [id]=@id";
            // Removes parameters left by earlier use; otherwise a second "id" parameter would be
            // added next to the old one.
            command.Parameters.Clear();

            command.AddParameter("id", id);
            command.Transaction = null;

            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                return reader.Read() ? Read(reader, deserializationContext) : null;
            }
        }

        /// <summary>
        /// Returns the row count reported by ExecuteNonQueryChecked. Each value is bound to the
        /// placeholder of the same name in the column list.
        /// </summary>
        internal static int Insert(CloseSessionEvent closeSessionEvent, IDbCommand command)
        {
            if (closeSessionEvent == null) throw new ArgumentNullException(nameof(closeSessionEvent));
            if (command == null) throw new ArgumentNullException(nameof(command));

            command.CommandText = "INSERT INTO [CloseSessionEvents] ([id], [Date], [User], [SessionId], [SessionNumber], [FiscalNumber], [CashRegNumber], [CashRegSerial], [OpenDate], [CloseDate], [Manager], [ResponsibleUser], [SessionStartCash], [PayOrders], [SumWriteoffOrders], [SalesCash], [SalesCredit], [SalesCard], [PayIn], [PayOut], [PayIncome], [CashRemain], [CashDiff], [TaxpayerIdNumber]) VALUES (@id, @Date, @User, @SessionId, @SessionNumber, @FiscalNumber, @CashRegNumber, @CashRegSerial, @OpenDate, @CloseDate, @Manager, @ResponsibleUser, @SessionStartCash, @PayOrders, @SumWriteoffOrders, @SalesCash, @SalesCredit, @SalesCard, @PayIn, @PayOut, @PayIncome, @CashRemain, @CashDiff, @TaxpayerIdNumber)";
            // The same command may come straight from Update, Insert or a delete, so old
            // parameters must go before this statement's set is added.
            command.Parameters.Clear();

            command.AddParameter("id", closeSessionEvent.Id);
            command.AddParameter("Date", closeSessionEvent.Date);
            // A user is stored as its Id. The cast to object lets ?? combine a nullable Guid with
            // DBNull.Value, so a null user or a null Id becomes DBNull.
            command.AddParameter("User", (object)closeSessionEvent.User?.Id ?? DBNull.Value);
            command.AddParameter("SessionId", closeSessionEvent.SessionId);
            command.AddParameter("SessionNumber", closeSessionEvent.SessionNumber);
            // For example, a FiscalNumber of null is sent as DBNull.Value, while 5 is sent as a
            // boxed 5.
            command.AddParameter("FiscalNumber", (object)closeSessionEvent.FiscalNumber ?? DBNull.Value);
            command.AddParameter("CashRegNumber", closeSessionEvent.CashRegNumber);
            command.AddParameter("CashRegSerial", (object)closeSessionEvent.CashRegSerial ?? DBNull.Value);
            command.AddParameter("OpenDate", closeSessionEvent.OpenDate);
            command.AddParameter("CloseDate", (object)closeSessionEvent.CloseDate ?? DBNull.Value);
            command.AddParameter("Manager", (object)closeSessionEvent.Manager?.Id ?? DBNull.Value);
            command.AddParameter("ResponsibleUser", (object)closeSessionEvent.ResponsibleUser?.Id ?? DBNull.Value);
            command.AddParameter("SessionStartCash", closeSessionEvent.SessionStartCash);
            command.AddParameter("PayOrders", closeSessionEvent.PayOrders);
            command.AddParameter("SumWriteoffOrders", closeSessionEvent.SumWriteoffOrders);
            command.AddParameter("SalesCash", closeSessionEvent.SalesCash);
            command.AddParameter("SalesCredit", closeSessionEvent.SalesCredit);
            command.AddParameter("SalesCard", closeSessionEvent.SalesCard);
            command.AddParameter("PayIn", closeSessionEvent.PayIn);
            command.AddParameter("PayOut", closeSessionEvent.PayOut);
            command.AddParameter("PayIncome", closeSessionEvent.PayIncome);
            command.AddParameter("CashRemain", (object)closeSessionEvent.CashRemain ?? DBNull.Value);
            command.AddParameter("CashDiff", closeSessionEvent.CashDiff);
            command.AddParameter("TaxpayerIdNumber", (object)closeSessionEvent.TaxpayerIdNumber ?? DBNull.Value);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Overwrites every column except id on the row whose id matches. When no row has that id
        /// the affected count is 0, and UpdateOrInsertAndDelete takes that as the signal to insert.
        /// </summary>
        internal static int Update(CloseSessionEvent closeSessionEvent, IDbCommand command)
        {
            if (closeSessionEvent == null) throw new ArgumentNullException(nameof(closeSessionEvent));
            if (command == null) throw new ArgumentNullException(nameof(command));

            command.CommandText = "UPDATE [CloseSessionEvents] SET [Date]=@Date, [User]=@User, [SessionId]=@SessionId, [SessionNumber]=@SessionNumber, [FiscalNumber]=@FiscalNumber, [CashRegNumber]=@CashRegNumber, [CashRegSerial]=@CashRegSerial, [OpenDate]=@OpenDate, [CloseDate]=@CloseDate, [Manager]=@Manager, [ResponsibleUser]=@ResponsibleUser, [SessionStartCash]=@SessionStartCash, [PayOrders]=@PayOrders, [SumWriteoffOrders]=@SumWriteoffOrders, [SalesCash]=@SalesCash, [SalesCredit]=@SalesCredit, [SalesCard]=@SalesCard, [PayIn]=@PayIn, [PayOut]=@PayOut, [PayIncome]=@PayIncome, [CashRemain]=@CashRemain, [CashDiff]=@CashDiff, [TaxpayerIdNumber]=@TaxpayerIdNumber WHERE [id]=@id";
            // Same reason as in Insert: the command may carry parameters from the previous
            // statement run on it.
            command.Parameters.Clear();

            command.AddParameter("id", closeSessionEvent.Id);
            command.AddParameter("Date", closeSessionEvent.Date);
            command.AddParameter("User", (object)closeSessionEvent.User?.Id ?? DBNull.Value);
            command.AddParameter("SessionId", closeSessionEvent.SessionId);
            command.AddParameter("SessionNumber", closeSessionEvent.SessionNumber);
            command.AddParameter("FiscalNumber", (object)closeSessionEvent.FiscalNumber ?? DBNull.Value);
            command.AddParameter("CashRegNumber", closeSessionEvent.CashRegNumber);
            command.AddParameter("CashRegSerial", (object)closeSessionEvent.CashRegSerial ?? DBNull.Value);
            command.AddParameter("OpenDate", closeSessionEvent.OpenDate);
            command.AddParameter("CloseDate", (object)closeSessionEvent.CloseDate ?? DBNull.Value);
            command.AddParameter("Manager", (object)closeSessionEvent.Manager?.Id ?? DBNull.Value);
            command.AddParameter("ResponsibleUser", (object)closeSessionEvent.ResponsibleUser?.Id ?? DBNull.Value);
            command.AddParameter("SessionStartCash", closeSessionEvent.SessionStartCash);
            command.AddParameter("PayOrders", closeSessionEvent.PayOrders);
            command.AddParameter("SumWriteoffOrders", closeSessionEvent.SumWriteoffOrders);
            command.AddParameter("SalesCash", closeSessionEvent.SalesCash);
            command.AddParameter("SalesCredit", closeSessionEvent.SalesCredit);
            command.AddParameter("SalesCard", closeSessionEvent.SalesCard);
            command.AddParameter("PayIn", closeSessionEvent.PayIn);
            command.AddParameter("PayOut", closeSessionEvent.PayOut);
            command.AddParameter("PayIncome", closeSessionEvent.PayIncome);
            command.AddParameter("CashRemain", (object)closeSessionEvent.CashRemain ?? DBNull.Value);
            command.AddParameter("CashDiff", closeSessionEvent.CashDiff);
            command.AddParameter("TaxpayerIdNumber", (object)closeSessionEvent.TaxpayerIdNumber ?? DBNull.Value);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Wraps the single event in a one-element array and goes through the batch path with
        /// nothing to delete.
        /// </summary>
        internal static void UpdateOrInsert(CloseSessionEvent closeSessionEvent, IDbTransaction transaction)
        {
            if (closeSessionEvent == null) throw new ArgumentNullException(nameof(closeSessionEvent));
            UpdateOrInsert(new[] { closeSessionEvent }, transaction);
        }

        internal static void UpdateOrInsert(IReadOnlyCollection<CloseSessionEvent> closeSessionEvents, IDbTransaction transaction)
        {
            // Passes an empty id list, so only the update-or-insert pass runs and onUpdate is left
            // null.
            UpdateOrInsertAndDelete(closeSessionEvents, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// All statements run on one command bound to the caller's transaction, and commit or
        /// rollback stays with the caller. Upserts run before deletes, so an id that appears in
        /// both collections ends up deleted. onUpdate fires only for events that were updated, not
        /// for inserted ones.
        /// </summary>
        internal static void UpdateOrInsertAndDelete(IReadOnlyCollection<CloseSessionEvent> closeSessionEvents, IReadOnlyCollection<Guid> idsToDelete, IDbTransaction transaction, Action<CloseSessionEvent> onUpdate = null)
        {
            if (closeSessionEvents == null) throw new ArgumentNullException(nameof(closeSessionEvents));
            if (idsToDelete == null) throw new ArgumentNullException(nameof(idsToDelete));
            if (transaction == null) throw new ArgumentNullException(nameof(transaction));

            using (var command = transaction.Connection.CreateCommand())
            {
                // Binding the transaction once is enough, because Update, Insert and the deletes
                // only replace the text and parameters of this command.
                command.Transaction = transaction;

                foreach (var closeSessionEvent in closeSessionEvents)
                {
                    // Example: an event whose id has no row makes Update return 0, so Insert adds
                    // it; an event with an existing id returns 1, and onUpdate receives it.
                    if (Update(closeSessionEvent, command) == 1)
                    {
                        onUpdate?.Invoke(closeSessionEvent);
                    }
                    else
                    {
                        Insert(closeSessionEvent, command);
                    }
                }

                foreach (var idToDelete in idsToDelete)
                {
                    // Text and parameters are reset on each pass because the same command last
                    // held an update, an insert or the previous delete. The returned count is
                    // discarded, so how an id with no row is handled depends on
                    // ExecuteNonQueryChecked.
                    command.CommandText = "DELETE FROM [CloseSessionEvents] WHERE [id]=@id";
                    command.Parameters.Clear();
                    command.AddParameter("id", idToDelete);
                    command.ExecuteNonQueryChecked();
                }
            }
        }
    }
}
