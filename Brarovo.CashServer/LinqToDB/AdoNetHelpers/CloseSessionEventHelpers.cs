/*
 * Maps rows of the CloseSessionEvents table to CloseSessionEvent objects and back using plain
 * ADO.NET commands. Reads use a shared table of column ordinals that is built on first use. Every
 * reading method calls EnsureColumnIndices on its open reader before Read touches ColumnIndices,
 * so Read can only run after one of those methods has done so. Writes bind every column as a named
 * parameter and turn null references and empty nullables into DBNull.Value.
 * UpdateOrInsertAndDelete combines Update, Insert and a delete loop on one command bound to the
 * caller's transaction. User-typed columns are stored as the user's Guid and turned back into
 * IUser through the mapping schema.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.Data;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    /// <summary>
    /// Static helper whose only state is the single cached ordinal container below, shared by every
    /// caller in the process.
    /// </summary>
    internal static class CloseSessionEventHelpers
    {
        public const string TableName = "CloseSessionEvents";
        public const string PkIndexName = "PK_CloseSessionEvents";
        
        /// <summary>
        /// Holds the ordinal of each CloseSessionEvents column in a result set, so Read can index
        /// columns by position instead of looking names up for every row.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int Id;
            public readonly int Date;
            public readonly int User;
            public readonly int SessionId;
            public readonly int SessionNumber;
            public readonly int FiscalNumber;
            public readonly int CashRegNumber;
            public readonly int CashRegSerial;
            public readonly int OpenDate;
            public readonly int CloseDate;
            public readonly int Manager;
            public readonly int ResponsibleUser;
            public readonly int SessionStartCash;
            public readonly int PayOrders;
            public readonly int SumWriteoffOrders;
            public readonly int SalesCash;
            public readonly int SalesCredit;
            public readonly int SalesCard;
            public readonly int PayIn;
            public readonly int PayOut;
            public readonly int PayIncome;
            public readonly int CashRemain;
            public readonly int CashDiff;
            public readonly int TaxpayerIdNumber;

            /// <summary>
            /// Resolves each column name against the given record's schema. GetOrdinal fails if a
            /// name is missing, so the record must come from a query that returns all these
            /// columns, as the SELECT * queries below do.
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
        /// Null until the first reader passes through EnsureColumnIndices. After that it is never
        /// replaced, so the ordinals of the first result set are used for every later read.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Guard for Read: it throws instead of returning null when no reader has been seen yet,
        /// for example if Read is called on a record before any ReadAll or ReadOrDefault has run.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices => columnIndices
                                                              ?? throw new InvalidOperationException(
                                                                  "Column indices for CloseSessionEvent haven't been initialized yet.");

        /// <summary>
        /// Only the first call builds the container; later calls return at once, whatever record
        /// they pass.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices != null)
                return;

            columnIndices = new ColumnIndicesContainer(record);
        }

        /// <summary>
        /// Builds one entity from the reader's current row. The caller must already have advanced
        /// the reader with Read and initialized ColumnIndices.
        /// </summary>
        public static CloseSessionEvent Read(IDataRecord record, IDeserializationContext deserializationContext)
        {
            if (record == null)
                throw new ArgumentNullException(nameof(record));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof(deserializationContext));

            // Eight columns (User, FiscalNumber, CashRegSerial, CloseDate, Manager,
            // ResponsibleUser, CashRemain, TaxpayerIdNumber) are checked with IsDBNull and become
            // null. The rest are read directly, so a NULL in any of them makes the typed getter
            // fail. The three user columns hold a Guid that CashServerMappingSchema converts to
            // IUser using the deserialization context, mirroring Insert and Update, which store
            // User.Id.
            return new CloseSessionEvent
            {
                Id = record.GetGuid(ColumnIndices.Id),
                Date = record.GetDateTime(ColumnIndices.Date),
                User = record.IsDBNull(ColumnIndices.User) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IUser>(record.GetGuid(ColumnIndices.User), deserializationContext),
                SessionId = record.GetGuid(ColumnIndices.SessionId),
                SessionNumber = record.GetInt32(ColumnIndices.SessionNumber),
                FiscalNumber = record.IsDBNull(ColumnIndices.FiscalNumber) ? null : record.GetInt32(ColumnIndices.FiscalNumber),
                CashRegNumber = record.GetInt32(ColumnIndices.CashRegNumber),
                CashRegSerial = record.IsDBNull(ColumnIndices.CashRegSerial) ? null : record.GetString(ColumnIndices.CashRegSerial),
                OpenDate = record.GetDateTime(ColumnIndices.OpenDate),
                CloseDate = record.IsDBNull(ColumnIndices.CloseDate) ? null : record.GetDateTime(ColumnIndices.CloseDate),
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
                CashRemain = record.IsDBNull(ColumnIndices.CashRemain) ? null : record.GetDecimal(ColumnIndices.CashRemain),
                CashDiff = record.GetDecimal(ColumnIndices.CashDiff),
                TaxpayerIdNumber = record.IsDBNull(ColumnIndices.TaxpayerIdNumber) ? null : record.GetString(ColumnIndices.TaxpayerIdNumber)
            };
        }

        /// <summary>
        /// Convenience overload that owns its command: it creates the command here and disposes it
        /// once the list is built.
        /// </summary>
        public static IReadOnlyList<CloseSessionEvent> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof(deserializationContext));

            using (var command = connection.CreateCommand())
                return ReadAll(command, deserializationContext);
        }

        /// <summary>
        /// Overwrites the command's text and transaction, so a command used elsewhere is
        /// repurposed. An empty table yields an empty list, not null.
        /// </summary>
        public static IReadOnlyList<CloseSessionEvent> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof(deserializationContext));

            // Clearing the transaction runs the read outside any transaction the command may have
            // carried.
            command.Transaction = null;
            command.CommandText = "SELECT * FROM [CloseSessionEvents]";

            var entities = new List<CloseSessionEvent>();
            using (var dataReader = command.ExecuteReader())
            {
                // Called before the first dataReader.Read, so the ordinals come from the reader's
                // schema even when no rows follow.
                EnsureColumnIndices(dataReader);
                // Each row is fully built before the reader advances, and the list is complete
                // before the reader is disposed.
                while (dataReader.Read())
                    entities.Add(Read(dataReader, deserializationContext));
            }

            return entities;
        }

        /// <summary>
        /// Returns the row whose id matches, or null when none does. The command is created and
        /// disposed here.
        /// </summary>
        public static CloseSessionEvent ReadOrDefault(IDbConnection connection, Guid id, IDeserializationContext deserializationContext)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof(deserializationContext));

            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM [CloseSessionEvents] WHERE [id]=@id";

                // The id is bound as a parameter whose name matches @id in the query text.
                command.AddParameter("id", id);
                command.Transaction = null;
                using (var dataReader = command.ExecuteReader())
                {
                    EnsureColumnIndices(dataReader);

                    // When no row matches, the method returns null. If several rows came back,
                    // only the first is read.
                    if (!dataReader.Read())
                        return null;

                    return Read(dataReader, deserializationContext);
                }
            }
        }

        public static CloseSessionEvent ReadOrDefault(IDbCommand command, Guid id, IDeserializationContext deserializationContext)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof(deserializationContext));

            command.CommandText = "SELECT * FROM [CloseSessionEvents] WHERE [id]=@id";
            command.Parameters.Clear();

            command.AddParameter("id", id);
            command.Transaction = null;
            using (var dataReader = command.ExecuteReader())
            {
                EnsureColumnIndices(dataReader);

                if (!dataReader.Read())
                    return null;

                return Read(dataReader, deserializationContext);
            }
        }

        /// <summary>
        /// Adds one row with every column taken from the entity and returns whatever
        /// ExecuteNonQueryChecked reports. The command keeps its current transaction.
        /// </summary>
        public static int Insert(CloseSessionEvent closeSessionEvent, IDbCommand command)
        {
            if (closeSessionEvent == null)
                throw new ArgumentNullException(nameof(closeSessionEvent));
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            // Parameter names match the column names. Every column, including id, is written, so
            // the entity's Id must be set before inserting.
            command.CommandText = "INSERT INTO [CloseSessionEvents] ([id], [Date], [User], [SessionId], [SessionNumber], [FiscalNumber], [CashRegNumber], [CashRegSerial], [OpenDate], [CloseDate], [Manager], [ResponsibleUser], [SessionStartCash], [PayOrders], [SumWriteoffOrders], [SalesCash], [SalesCredit], [SalesCard], [PayIn], [PayOut], [PayIncome], [CashRemain], [CashDiff], [TaxpayerIdNumber]) VALUES (@id, @Date, @User, @SessionId, @SessionNumber, @FiscalNumber, @CashRegNumber, @CashRegSerial, @OpenDate, @CloseDate, @Manager, @ResponsibleUser, @SessionStartCash, @PayOrders, @SumWriteoffOrders, @SalesCash, @SalesCredit, @SalesCard, @PayIn, @PayOut, @PayIncome, @CashRemain, @CashDiff, @TaxpayerIdNumber)";
            // Removes parameters from any previous use of the same command.
            // UpdateOrInsertAndDelete relies on this when it calls Update and then Insert on one
            // command.
            command.Parameters.Clear();
            command.AddParameter("id", closeSessionEvent.Id);
            command.AddParameter("Date", closeSessionEvent.Date);
            // Optional values follow one pattern: a present value is bound as itself (users as
            // their Id), while null or an empty nullable is bound as DBNull.Value so the parameter
            // still exists for the query.
            if (closeSessionEvent.User != null)
                command.AddParameter("User", closeSessionEvent.User.Id);
            else
                command.AddParameter("User", DBNull.Value);
            command.AddParameter("SessionId", closeSessionEvent.SessionId);
            command.AddParameter("SessionNumber", closeSessionEvent.SessionNumber);
            if (closeSessionEvent.FiscalNumber.HasValue)
                command.AddParameter("FiscalNumber", closeSessionEvent.FiscalNumber.Value);
            else
                command.AddParameter("FiscalNumber", DBNull.Value);
            command.AddParameter("CashRegNumber", closeSessionEvent.CashRegNumber);
            if (closeSessionEvent.CashRegSerial != null)
                command.AddParameter("CashRegSerial", closeSessionEvent.CashRegSerial);
            else
                command.AddParameter("CashRegSerial", DBNull.Value);
            command.AddParameter("OpenDate", closeSessionEvent.OpenDate);
            if (closeSessionEvent.CloseDate.HasValue)
                command.AddParameter("CloseDate", closeSessionEvent.CloseDate.Value);
            else
                command.AddParameter("CloseDate", DBNull.Value);
            if (closeSessionEvent.Manager != null)
                command.AddParameter("Manager", closeSessionEvent.Manager.Id);
            else
                command.AddParameter("Manager", DBNull.Value);
            if (closeSessionEvent.ResponsibleUser != null)
                command.AddParameter("ResponsibleUser", closeSessionEvent.ResponsibleUser.Id);
            else
                command.AddParameter("ResponsibleUser", DBNull.Value);
            command.AddParameter("SessionStartCash", closeSessionEvent.SessionStartCash);
            command.AddParameter("PayOrders", closeSessionEvent.PayOrders);
            command.AddParameter("SumWriteoffOrders", closeSessionEvent.SumWriteoffOrders);
            command.AddParameter("SalesCash", closeSessionEvent.SalesCash);
            command.AddParameter("SalesCredit", closeSessionEvent.SalesCredit);
            command.AddParameter("SalesCard", closeSessionEvent.SalesCard);
            command.AddParameter("PayIn", closeSessionEvent.PayIn);
            command.AddParameter("PayOut", closeSessionEvent.PayOut);
            command.AddParameter("PayIncome", closeSessionEvent.PayIncome);
            if (closeSessionEvent.CashRemain.HasValue)
                command.AddParameter("CashRemain", closeSessionEvent.CashRemain.Value);
            else
                command.AddParameter("CashRemain", DBNull.Value);
            command.AddParameter("CashDiff", closeSessionEvent.CashDiff);
            if (closeSessionEvent.TaxpayerIdNumber != null)
                command.AddParameter("TaxpayerIdNumber", closeSessionEvent.TaxpayerIdNumber);
            else
                command.AddParameter("TaxpayerIdNumber", DBNull.Value);
            // The result is passed straight back; UpdateOrInsertAndDelete compares the matching
            // result from Update to 1.
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Rewrites every non-key column of the row identified by the entity's Id. The returned
        /// count shows whether a row matched, for example 0 when the id is not stored yet.
        /// </summary>
        public static int Update(CloseSessionEvent closeSessionEvent, IDbCommand command)
        {
            if (closeSessionEvent == null)
                throw new ArgumentNullException(nameof(closeSessionEvent));
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            // id appears only in the WHERE clause, so an update never changes a row's key.
            command.CommandText = "UPDATE [CloseSessionEvents] SET [Date]=@Date, [User]=@User, [SessionId]=@SessionId, [SessionNumber]=@SessionNumber, [FiscalNumber]=@FiscalNumber, [CashRegNumber]=@CashRegNumber, [CashRegSerial]=@CashRegSerial, [OpenDate]=@OpenDate, [CloseDate]=@CloseDate, [Manager]=@Manager, [ResponsibleUser]=@ResponsibleUser, [SessionStartCash]=@SessionStartCash, [PayOrders]=@PayOrders, [SumWriteoffOrders]=@SumWriteoffOrders, [SalesCash]=@SalesCash, [SalesCredit]=@SalesCredit, [SalesCard]=@SalesCard, [PayIn]=@PayIn, [PayOut]=@PayOut, [PayIncome]=@PayIncome, [CashRemain]=@CashRemain, [CashDiff]=@CashDiff, [TaxpayerIdNumber]=@TaxpayerIdNumber WHERE [id]=@id";
            command.Parameters.Clear();
            // The id parameter is still bound because the WHERE clause needs it.
            command.AddParameter("id", closeSessionEvent.Id);
            command.AddParameter("Date", closeSessionEvent.Date);
            if (closeSessionEvent.User != null)
                command.AddParameter("User", closeSessionEvent.User.Id);
            else
                command.AddParameter("User", DBNull.Value);
            command.AddParameter("SessionId", closeSessionEvent.SessionId);
            command.AddParameter("SessionNumber", closeSessionEvent.SessionNumber);
            if (closeSessionEvent.FiscalNumber.HasValue)
                command.AddParameter("FiscalNumber", closeSessionEvent.FiscalNumber.Value);
            else
                command.AddParameter("FiscalNumber", DBNull.Value);
            command.AddParameter("CashRegNumber", closeSessionEvent.CashRegNumber);
            if (closeSessionEvent.CashRegSerial != null)
                command.AddParameter("CashRegSerial", closeSessionEvent.CashRegSerial);
            else
                command.AddParameter("CashRegSerial", DBNull.Value);
            command.AddParameter("OpenDate", closeSessionEvent.OpenDate);
            if (closeSessionEvent.CloseDate.HasValue)
                command.AddParameter("CloseDate", closeSessionEvent.CloseDate.Value);
            else
                command.AddParameter("CloseDate", DBNull.Value);
            if (closeSessionEvent.Manager != null)
                command.AddParameter("Manager", closeSessionEvent.Manager.Id);
            else
                command.AddParameter("Manager", DBNull.Value);
            if (closeSessionEvent.ResponsibleUser != null)
                command.AddParameter("ResponsibleUser", closeSessionEvent.ResponsibleUser.Id);
            else
                command.AddParameter("ResponsibleUser", DBNull.Value);
            command.AddParameter("SessionStartCash", closeSessionEvent.SessionStartCash);
            command.AddParameter("PayOrders", closeSessionEvent.PayOrders);
            command.AddParameter("SumWriteoffOrders", closeSessionEvent.SumWriteoffOrders);
            command.AddParameter("SalesCash", closeSessionEvent.SalesCash);
            command.AddParameter("SalesCredit", closeSessionEvent.SalesCredit);
            command.AddParameter("SalesCard", closeSessionEvent.SalesCard);
            command.AddParameter("PayIn", closeSessionEvent.PayIn);
            command.AddParameter("PayOut", closeSessionEvent.PayOut);
            command.AddParameter("PayIncome", closeSessionEvent.PayIncome);
            if (closeSessionEvent.CashRemain.HasValue)
                command.AddParameter("CashRemain", closeSessionEvent.CashRemain.Value);
            else
                command.AddParameter("CashRemain", DBNull.Value);
            command.AddParameter("CashDiff", closeSessionEvent.CashDiff);
            if (closeSessionEvent.TaxpayerIdNumber != null)
                command.AddParameter("TaxpayerIdNumber", closeSessionEvent.TaxpayerIdNumber);
            else
                command.AddParameter("TaxpayerIdNumber", DBNull.Value);
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Wraps a single entity in a one-element array and passes it to the collection overload.
        /// </summary>
        public static void UpdateOrInsert(CloseSessionEvent closeSessionEvent, IDbTransaction transaction)
        {
            if (closeSessionEvent == null)
                throw new ArgumentNullException(nameof(closeSessionEvent));

            UpdateOrInsert(new[] {closeSessionEvent}, transaction);
        }

        /// <summary>
        /// Upsert with nothing to delete: passes an empty id collection and no update callback.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyCollection<CloseSessionEvent> closeSessionEvents, IDbTransaction transaction)
        {
            UpdateOrInsertAndDelete(closeSessionEvents, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Writes each entity by trying Update first and falling back to Insert, then deletes the
        /// given ids. All of this goes through one command enlisted in the caller's transaction,
        /// and committing or rolling back is left to the caller. onUpdate runs only for entities
        /// that replaced an existing row.
        /// </summary>
        public static void UpdateOrInsertAndDelete(
                IReadOnlyCollection<CloseSessionEvent> closeSessionEvents,
                IReadOnlyCollection<Guid> idsToDelete,
                IDbTransaction transaction,
                Action<CloseSessionEvent> onUpdate = null)
        {
            if (closeSessionEvents == null)
                throw new ArgumentNullException(nameof(closeSessionEvents));
            if (idsToDelete == null)
                throw new ArgumentNullException(nameof(idsToDelete));
            if (transaction == null)
                throw new ArgumentNullException(nameof(transaction));

            // The command comes from the transaction's connection so it can be enlisted in that
            // transaction below.
            using (var command = transaction.Connection.CreateCommand())
            {
                // Update and Insert keep whatever transaction the command has, so setting it here
                // puts every write in this method inside the caller's transaction.
                command.Transaction = transaction;

                foreach (var item in closeSessionEvents)
                {
                    var rows = Update(item, command);
                    // A result of exactly 1 means the row existed and was overwritten. For
                    // example, a new Id updates 0 rows and is inserted instead. Any other count
                    // also falls through to Insert.
                    if (rows == 1)
                    {
                        // The callback fires only on the update path, never after an insert.
                        onUpdate?.Invoke(item);
                        continue;
                    }
                    Insert(item, command);
                }

                // Deletes run after all upserts, so an id that appears both among the entities and
                // in idsToDelete ends up deleted.
                foreach (var id in idsToDelete)
                {
                    // The text is reset on each pass because the upsert loop leaves Insert or
                    // Update SQL on the shared command.
                    command.CommandText = "DELETE FROM [CloseSessionEvents] WHERE [id]=@id";
                    // Clearing parameters keeps only the current @id bound for each delete.
                    command.Parameters.Clear();

                    command.AddParameter("id", id);
                    // The returned count is not inspected, so an id with no row is passed to
                    // ExecuteNonQueryChecked like any other.
                    command.ExecuteNonQueryChecked();
                }
            }
        }
    }
}
