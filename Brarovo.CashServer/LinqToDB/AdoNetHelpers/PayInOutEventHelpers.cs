/*
 * Moves payment-in/out event rows between the PayInOutEvents table and PayInOutEvent objects
 * through raw ADO.NET commands with hand-written SQL. Readers run a SELECT, call
 * EnsureColumnIndices once on the data reader to cache column ordinals in shared static state, and
 * then call Read for each row. Read resolves Guid foreign keys into objects through a
 * deserialization context. Writers bind each property as a named parameter, sending DBNull for
 * absent values and the Id for referenced objects. UpdateOrInsertAndDelete drives both writers on
 * one transaction-bound command, trying an UPDATE first and falling back to an INSERT.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JetBrains.Annotations;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using PayInOutEvent = Brarovo.CashServer.Data.PayInOutEvent;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    internal static class PayInOutEventHelpers
    {
        /// <summary>
        /// Exposed for callers. The SQL strings below spell the table name out directly, so
        /// renaming the table means editing both this constant and every statement.
        /// </summary>
        public const string TableName = "PayInOutEvents";

        public const string PkIndexName = "PK_PayInOutEvents";

        /// <summary>
        /// Cache of column ordinals shared by every reader in the process. It is filled by the
        /// first EnsureColumnIndices call and never replaced, so later queries must return the same
        /// column layout as the first one.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Read depends on this property, so EnsureColumnIndices has to run on some reader before
        /// any row is mapped. Until then it throws instead of returning null.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                    throw new InvalidOperationException($"Column indices for {nameof (PayInOutEvent)} haven't been initialized yet.");
                return columnIndices;
            }
        }

        /// <summary>
        /// Only the first call does any work. Later calls return at once, even when they pass a
        /// reader from another query. Ordinals come from the reader's schema, so the call works
        /// before Read and also on a result with no rows.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices != null)
                return;
            columnIndices = new ColumnIndicesContainer(record);
        }

        /// <summary>
        /// Maps the row the reader is positioned on and does not advance it. Nullable columns are
        /// checked with IsDBNull first. Id, Date, PaymentSum and IsWaiterDebt are read with no null
        /// check, so those columns are expected to always hold a value. Enum columns go through the
        /// mapping schema's conversion. Columns that hold Guids of other entities (Cashier,
        /// Account, CashRegister and so on) are turned into objects by the schema using
        /// deserializationContext.
        /// </summary>
        public static PayInOutEvent Read(IDataRecord record, IDeserializationContext deserializationContext)
        {
            if (record == null)
                throw new ArgumentNullException(nameof (record));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof (deserializationContext));
            return new PayInOutEvent()
            {
                Id = record.GetGuid(ColumnIndices.Id),
                Date = record.GetDateTime(ColumnIndices.Date),
                EventType = record.IsDBNull(ColumnIndices.EventType) ? null : ((UserActionEventType?)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.EventType), typeof (UserActionEventType))),
                SessionId = record.IsDBNull(ColumnIndices.SessionId) ? new Guid?() : record.GetGuid(ColumnIndices.SessionId),
                SessionNum = record.IsDBNull(ColumnIndices.SessionNum) ? new int?() : record.GetInt32(ColumnIndices.SessionNum),
                AuthData = record.IsDBNull(ColumnIndices.AuthData) ? null : record.GetString(ColumnIndices.AuthData),
                Comment = record.IsDBNull(ColumnIndices.Comment) ? null : record.GetString(ColumnIndices.Comment),
                Cashier = record.IsDBNull(ColumnIndices.Cashier) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IUser>(record.GetGuid(ColumnIndices.Cashier), deserializationContext),
                Account = record.IsDBNull(ColumnIndices.Account) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IAccount>(record.GetGuid(ColumnIndices.Account), deserializationContext),
                AccountTo = record.IsDBNull(ColumnIndices.AccountTo) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IAccount>(record.GetGuid(ColumnIndices.AccountTo), deserializationContext),
                Counteragent = record.IsDBNull(ColumnIndices.Counteragent) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IUser>(record.GetGuid(ColumnIndices.Counteragent), deserializationContext),
                Type = record.IsDBNull(ColumnIndices.Type) ? null : ((TransactionType?)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.Type), typeof (TransactionType))),
                PayInOutType = record.IsDBNull(ColumnIndices.PayInOutType) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IPayInOutType>(record.GetGuid(ColumnIndices.PayInOutType), deserializationContext),
                PaymentOwner = record.IsDBNull(ColumnIndices.PaymentOwner) ? null : record.GetString(ColumnIndices.PaymentOwner),
                PaymentSum = record.GetDecimal(ColumnIndices.PaymentSum),
                CashRegister = record.IsDBNull(ColumnIndices.CashRegister) ? null : CashServerMappingSchema.Instance.ConvertChangeType<ICashRegister>(record.GetGuid(ColumnIndices.CashRegister), deserializationContext),
                ExternalCashDrawer = record.IsDBNull(ColumnIndices.ExternalCashDrawer) ? null : CashServerMappingSchema.Instance.ConvertChangeType<ICashDrawer>(record.GetGuid(ColumnIndices.ExternalCashDrawer), deserializationContext),
                CashFlowCategory = record.IsDBNull(ColumnIndices.CashFlowCategory) ? null : CashServerMappingSchema.Instance.ConvertChangeType<ICashFlowCategory>(record.GetGuid(ColumnIndices.CashFlowCategory), deserializationContext),
                IsWaiterDebt = record.GetBoolean(ColumnIndices.IsWaiterDebt),
                OrderId = record.IsDBNull(ColumnIndices.OrderId) ? new Guid?() : record.GetGuid(ColumnIndices.OrderId)
            };
        }

        /// <summary>
        /// The annotation tells JetBrains code analysis that this method is reached without a
        /// visible reference, so it is not reported as unused.
        /// </summary>
        [UsedImplicitly]
        public static IReadOnlyList<PayInOutEvent> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof (connection));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof (deserializationContext));
            // Uses a fresh command that is disposed on return. The result list is fully built
            // inside the callee before disposal.
            using (IDbCommand command = connection.CreateCommand())
                return PayInOutEventHelpers.ReadAll(command, deserializationContext);
        }

        /// <summary>
        /// Reuses the caller's command by overwriting its text and transaction. Existing parameters
        /// are left in place, which the parameterless SELECT does not use.
        /// </summary>
        public static IReadOnlyList<PayInOutEvent> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
        {
            if (command == null)
                throw new ArgumentNullException(nameof (command));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof (deserializationContext));
            // Detaches the command from any transaction, so the read runs without one even if the
            // command came from a write path.
            command.Transaction = null;
            command.CommandText = "SELECT * FROM [PayInOutEvents]";
            List<PayInOutEvent> payInOutEventList = new List<PayInOutEvent>();
            // Reading is eager. Every row is mapped into the list before the reader closes, and a
            // table with no rows yields an empty list.
            using (IDataReader record = command.ExecuteReader())
            {
                // Must come before the first Read call, because Read looks up columns through the
                // ColumnIndices property.
                PayInOutEventHelpers.EnsureColumnIndices(record);
                while (record.Read())
                    payInOutEventList.Add(PayInOutEventHelpers.Read(record, deserializationContext));
            }
            return payInOutEventList;
        }

        /// <summary>
        /// Returns the event with the given Id, or null when no row matches. It runs on its own
        /// command, which is disposed on exit.
        /// </summary>
        public static PayInOutEvent ReadOrDefault(IDbConnection connection, Guid id, IDeserializationContext deserializationContext)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof (connection));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof (deserializationContext));
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM [PayInOutEvents] WHERE [Id]=@Id";
                // The command is new, so it has no earlier parameters to clear, unlike the
                // overload that takes a command.
                command.AddParameter("Id", id);
                command.Transaction = null;
                using (IDataReader record = command.ExecuteReader())
                {
                    PayInOutEventHelpers.EnsureColumnIndices(record);
                    // Only the first row is consumed. If no row matches, Read is never called and
                    // the result is null.
                    return record.Read() ? Read(record, deserializationContext) : null;
                }
            }
        }

        /// <summary>
        /// Same lookup as the connection overload, but on a caller-supplied command whose text,
        /// parameters and transaction are all replaced.
        /// </summary>
        public static PayInOutEvent ReadOrDefault(
          IDbCommand command,
          Guid id,
          IDeserializationContext deserializationContext)
        {
            if (command == null)
                throw new ArgumentNullException(nameof (command));
            if (deserializationContext == null)
                throw new ArgumentNullException(nameof (deserializationContext));
            command.CommandText = "SELECT * FROM [PayInOutEvents] WHERE [Id]=@Id";
            // Clears parameters left over from earlier statements on this command, so @Id is bound
            // exactly once.
            command.Parameters.Clear();
            command.AddParameter("Id", id);
            command.Transaction = null;
            using (IDataReader record = command.ExecuteReader())
            {
                PayInOutEventHelpers.EnsureColumnIndices(record);
                return record.Read() ? Read(record, deserializationContext) : null;
            }
        }

        /// <summary>
        /// Inserts all 20 columns of one event using the caller's command, which keeps whatever
        /// transaction the caller assigned. It returns the result of ExecuteNonQueryChecked;
        /// UpdateOrInsertAndDelete does not inspect that result for inserts.
        /// </summary>
        public static int Insert(PayInOutEvent payInOutEvent, IDbCommand command)
        {
            if (payInOutEvent == null)
                throw new ArgumentNullException(nameof (payInOutEvent));
            if (command == null)
                throw new ArgumentNullException(nameof (command));
            command.CommandText = "INSERT INTO [PayInOutEvents] ([Id], [Date], [EventType], [SessionId], [SessionNum], [AuthData], [Comment], [Cashier], [Account], [AccountTo], [Counteragent], [Type], [PayInOutType], [PaymentOwner], [PaymentSum], [CashRegister], [ExternalCashDrawer], [CashFlowCategory], [IsWaiterDebt], [OrderId]) VALUES (@Id, @Date, @EventType, @SessionId, @SessionNum, @AuthData, @Comment, @Cashier, @Account, @AccountTo, @Counteragent, @Type, @PayInOutType, @PaymentOwner, @PaymentSum, @CashRegister, @ExternalCashDrawer, @CashFlowCategory, @IsWaiterDebt, @OrderId)";
            // Required because the same command may just have run Update or a previous Insert with
            // the same parameter names.
            command.Parameters.Clear();
            command.AddParameter("Id", payInOutEvent.Id);
            command.AddParameter("Date", payInOutEvent.Date);
            // The enum value is not null-checked here; conversion, including a null EventType, is
            // left to the mapping schema. The same applies to Type below.
            command.AddParameter("EventType", CashServerMappingSchema.Instance.ConvertParameterValue(payInOutEvent.EventType, typeof (UserActionEventType)));
            // Nullable value types and strings are sent as DBNull.Value when they have no value,
            // so the column is stored as NULL rather than skipped.
            if (payInOutEvent.SessionId.HasValue)
                command.AddParameter("SessionId", payInOutEvent.SessionId.Value);
            else
                command.AddParameter("SessionId", DBNull.Value);
            if (payInOutEvent.SessionNum.HasValue)
                command.AddParameter("SessionNum", payInOutEvent.SessionNum.Value);
            else
                command.AddParameter("SessionNum", DBNull.Value);
            if (payInOutEvent.AuthData != null)
                command.AddParameter("AuthData", payInOutEvent.AuthData);
            else
                command.AddParameter("AuthData", DBNull.Value);
            if (payInOutEvent.Comment != null)
                command.AddParameter("Comment", payInOutEvent.Comment);
            else
                command.AddParameter("Comment", DBNull.Value);
            // Referenced entities are stored only by their Id. This is the reverse of Read, which
            // rebuilds the objects from the Guid.
            if (payInOutEvent.Cashier != null)
                command.AddParameter("Cashier", payInOutEvent.Cashier.Id);
            else
                command.AddParameter("Cashier", DBNull.Value);
            if (payInOutEvent.Account != null)
                command.AddParameter("Account", payInOutEvent.Account.Id);
            else
                command.AddParameter("Account", DBNull.Value);
            if (payInOutEvent.AccountTo != null)
                command.AddParameter("AccountTo", payInOutEvent.AccountTo.Id);
            else
                command.AddParameter("AccountTo", DBNull.Value);
            if (payInOutEvent.Counteragent != null)
                command.AddParameter("Counteragent", payInOutEvent.Counteragent.Id);
            else
                command.AddParameter("Counteragent", DBNull.Value);
            command.AddParameter("Type", CashServerMappingSchema.Instance.ConvertParameterValue(payInOutEvent.Type, typeof (TransactionType)));
            if (payInOutEvent.PayInOutType != null)
                command.AddParameter("PayInOutType", payInOutEvent.PayInOutType.Id);
            else
                command.AddParameter("PayInOutType", DBNull.Value);
            if (payInOutEvent.PaymentOwner != null)
                command.AddParameter("PaymentOwner", payInOutEvent.PaymentOwner);
            else
                command.AddParameter("PaymentOwner", DBNull.Value);
            // PaymentSum, IsWaiterDebt, Id and Date have no null branch, which matches Read
            // treating those columns as always present.
            command.AddParameter("PaymentSum", payInOutEvent.PaymentSum);
            if (payInOutEvent.CashRegister != null)
                command.AddParameter("CashRegister", payInOutEvent.CashRegister.Id);
            else
                command.AddParameter("CashRegister", DBNull.Value);
            if (payInOutEvent.ExternalCashDrawer != null)
                command.AddParameter("ExternalCashDrawer", payInOutEvent.ExternalCashDrawer.Id);
            else
                command.AddParameter("ExternalCashDrawer", DBNull.Value);
            if (payInOutEvent.CashFlowCategory != null)
                command.AddParameter("CashFlowCategory", payInOutEvent.CashFlowCategory.Id);
            else
                command.AddParameter("CashFlowCategory", DBNull.Value);
            command.AddParameter("IsWaiterDebt", payInOutEvent.IsWaiterDebt);
            if (payInOutEvent.OrderId.HasValue)
                command.AddParameter("OrderId", payInOutEvent.OrderId.Value);
            else
                command.AddParameter("OrderId", DBNull.Value);
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Overwrites every column except Id for the row whose Id matches. The result is what
        /// UpdateOrInsertAndDelete compares with 1 to decide whether the row existed. Parameter
        /// binding mirrors Insert, so a change to the column list must be made in both methods and
        /// in ColumnIndicesContainer.
        /// </summary>
        public static int Update(PayInOutEvent payInOutEvent, IDbCommand command)
        {
            if (payInOutEvent == null)
                throw new ArgumentNullException(nameof (payInOutEvent));
            if (command == null)
                throw new ArgumentNullException(nameof (command));
            // Id appears only in the WHERE clause. If no row has this Id, nothing is changed and
            // the caller falls back to Insert.
            command.CommandText = "UPDATE [PayInOutEvents] SET [Date]=@Date, [EventType]=@EventType, [SessionId]=@SessionId, [SessionNum]=@SessionNum, [AuthData]=@AuthData, [Comment]=@Comment, [Cashier]=@Cashier, [Account]=@Account, [AccountTo]=@AccountTo, [Counteragent]=@Counteragent, [Type]=@Type, [PayInOutType]=@PayInOutType, [PaymentOwner]=@PaymentOwner, [PaymentSum]=@PaymentSum, [CashRegister]=@CashRegister, [ExternalCashDrawer]=@ExternalCashDrawer, [CashFlowCategory]=@CashFlowCategory, [IsWaiterDebt]=@IsWaiterDebt, [OrderId]=@OrderId WHERE [Id]=@Id";
            // Clears the previous iteration's parameters, which the loop in
            // UpdateOrInsertAndDelete leaves behind on the shared command.
            command.Parameters.Clear();
            command.AddParameter("Id", payInOutEvent.Id);
            command.AddParameter("Date", payInOutEvent.Date);
            command.AddParameter("EventType", CashServerMappingSchema.Instance.ConvertParameterValue(payInOutEvent.EventType, typeof (UserActionEventType)));
            if (payInOutEvent.SessionId.HasValue)
                command.AddParameter("SessionId", payInOutEvent.SessionId.Value);
            else
                command.AddParameter("SessionId", DBNull.Value);
            if (payInOutEvent.SessionNum.HasValue)
                command.AddParameter("SessionNum", payInOutEvent.SessionNum.Value);
            else
                command.AddParameter("SessionNum", DBNull.Value);
            if (payInOutEvent.AuthData != null)
                command.AddParameter("AuthData", payInOutEvent.AuthData);
            else
                command.AddParameter("AuthData", DBNull.Value);
            if (payInOutEvent.Comment != null)
                command.AddParameter("Comment", payInOutEvent.Comment);
            else
                command.AddParameter("Comment", DBNull.Value);
            if (payInOutEvent.Cashier != null)
                command.AddParameter("Cashier", payInOutEvent.Cashier.Id);
            else
                command.AddParameter("Cashier", DBNull.Value);
            if (payInOutEvent.Account != null)
                command.AddParameter("Account", payInOutEvent.Account.Id);
            else
                command.AddParameter("Account", DBNull.Value);
            if (payInOutEvent.AccountTo != null)
                command.AddParameter("AccountTo", payInOutEvent.AccountTo.Id);
            else
                command.AddParameter("AccountTo", DBNull.Value);
            if (payInOutEvent.Counteragent != null)
                command.AddParameter("Counteragent", payInOutEvent.Counteragent.Id);
            else
                command.AddParameter("Counteragent", DBNull.Value);
            command.AddParameter("Type", CashServerMappingSchema.Instance.ConvertParameterValue(payInOutEvent.Type, typeof (TransactionType)));
            if (payInOutEvent.PayInOutType != null)
                command.AddParameter("PayInOutType", payInOutEvent.PayInOutType.Id);
            else
                command.AddParameter("PayInOutType", DBNull.Value);
            if (payInOutEvent.PaymentOwner != null)
                command.AddParameter("PaymentOwner", payInOutEvent.PaymentOwner);
            else
                command.AddParameter("PaymentOwner", DBNull.Value);
            command.AddParameter("PaymentSum", payInOutEvent.PaymentSum);
            if (payInOutEvent.CashRegister != null)
                command.AddParameter("CashRegister", payInOutEvent.CashRegister.Id);
            else
                command.AddParameter("CashRegister", DBNull.Value);
            if (payInOutEvent.ExternalCashDrawer != null)
                command.AddParameter("ExternalCashDrawer", payInOutEvent.ExternalCashDrawer.Id);
            else
                command.AddParameter("ExternalCashDrawer", DBNull.Value);
            if (payInOutEvent.CashFlowCategory != null)
                command.AddParameter("CashFlowCategory", payInOutEvent.CashFlowCategory.Id);
            else
                command.AddParameter("CashFlowCategory", DBNull.Value);
            command.AddParameter("IsWaiterDebt", payInOutEvent.IsWaiterDebt);
            if (payInOutEvent.OrderId.HasValue)
                command.AddParameter("OrderId", payInOutEvent.OrderId.Value);
            else
                command.AddParameter("OrderId", DBNull.Value);
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Wraps the single event in a one-element array and runs the batch path with nothing to
        /// delete.
        /// </summary>
        public static void UpdateOrInsert(
          PayInOutEvent payInOutEvent,
          IDbTransaction transaction)
        {
            if (payInOutEvent == null)
                throw new ArgumentNullException(nameof (payInOutEvent));
            PayInOutEventHelpers.UpdateOrInsert(new PayInOutEvent[1]
            {
                payInOutEvent
            }, transaction);
        }

        /// <summary>
        /// Null checks for both arguments happen in UpdateOrInsertAndDelete, which this method
        /// forwards to with an empty delete list.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyCollection<PayInOutEvent> payInOutEvents, IDbTransaction transaction)
        {
            UpdateOrInsertAndDelete(payInOutEvents, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Upserts every event and then deletes by Id, all on one command bound to the caller's
        /// transaction. Committing or rolling back is left to the caller. Example: with events A
        /// (already stored) and B (new) and idsToDelete = [C], A is updated and onUpdate(A) is
        /// called, B's update returns 0 so B is inserted, and then C is deleted. An Id that appears
        /// both in the events and in idsToDelete ends up deleted, because deletes run last.
        /// </summary>
        public static void UpdateOrInsertAndDelete(
          IReadOnlyCollection<PayInOutEvent> payInOutEvents,
          IReadOnlyCollection<Guid> idsToDelete,
          IDbTransaction transaction,
          Action<PayInOutEvent> onUpdate = null)
        {
            if (payInOutEvents == null)
                throw new ArgumentNullException(nameof (payInOutEvents));
            if (idsToDelete == null)
                throw new ArgumentNullException(nameof (idsToDelete));
            if (transaction == null)
                throw new ArgumentNullException(nameof (transaction));
            // The command comes from the transaction's own connection and is assigned that
            // transaction before anything runs, so every statement below takes part in it.
            using (IDbCommand command = transaction.Connection.CreateCommand())
            {
                command.Transaction = transaction;
                foreach (PayInOutEvent payInOutEvent in (IEnumerable<PayInOutEvent>)payInOutEvents)
                {
                    // The Update and Insert methods only replace the text and parameters, so the
                    // command keeps this transaction for every statement. onUpdate runs only for
                    // rows that already existed, never for inserted ones.
                    if (PayInOutEventHelpers.Update(payInOutEvent, command) == 1)
                    {
                        Action<PayInOutEvent> action = onUpdate;
                        if (action != null)
                            action(payInOutEvent);
                    }
                    else
                        PayInOutEventHelpers.Insert(payInOutEvent, command);
                }
                // Runs after all upserts. An empty list, as UpdateOrInsert passes, skips this loop
                // entirely.
                foreach (Guid id in (IEnumerable<Guid>)idsToDelete)
                {
                    // The text has to be set here because Update and Insert replaced it. The old
                    // parameters are cleared so @Id is the only one bound.
                    command.CommandText = "DELETE FROM [PayInOutEvents] WHERE [Id]=@Id";
                    command.Parameters.Clear();
                    command.AddParameter("Id", id);
                    command.ExecuteNonQueryChecked();
                }
            }
        }

        /// <summary>
        /// Holds the column ordinals that Read uses, resolved once by name so each row is read by
        /// index instead of by name lookup.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int Id;
            public readonly int Date;
            public readonly int EventType;
            public readonly int SessionId;
            public readonly int SessionNum;
            public readonly int AuthData;
            public readonly int Comment;
            public readonly int Cashier;
            public readonly int Account;
            public readonly int AccountTo;
            public readonly int Counteragent;
            public readonly int Type;
            public readonly int PayInOutType;
            public readonly int PaymentOwner;
            public readonly int PaymentSum;
            public readonly int CashRegister;
            public readonly int ExternalCashDrawer;
            public readonly int CashFlowCategory;
            public readonly int IsWaiterDebt;
            public readonly int OrderId;

            /// <summary>
            /// Looks up all 20 columns by name from the reader's schema. If any of them is missing,
            /// GetOrdinal throws and construction fails, so the SELECT must return every one of
            /// these columns.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                this.Id = record.GetOrdinal("Id");
                this.Date = record.GetOrdinal("Date");
                this.EventType = record.GetOrdinal("EventType");
                this.SessionId = record.GetOrdinal("SessionId");
                this.SessionNum = record.GetOrdinal("SessionNum");
                this.AuthData = record.GetOrdinal("AuthData");
                this.Comment = record.GetOrdinal("Comment");
                this.Cashier = record.GetOrdinal("Cashier");
                this.Account = record.GetOrdinal("Account");
                this.AccountTo = record.GetOrdinal("AccountTo");
                this.Counteragent = record.GetOrdinal("Counteragent");
                this.Type = record.GetOrdinal("Type");
                this.PayInOutType = record.GetOrdinal("PayInOutType");
                this.PaymentOwner = record.GetOrdinal("PaymentOwner");
                this.PaymentSum = record.GetOrdinal("PaymentSum");
                this.CashRegister = record.GetOrdinal("CashRegister");
                this.ExternalCashDrawer = record.GetOrdinal("ExternalCashDrawer");
                this.CashFlowCategory = record.GetOrdinal("CashFlowCategory");
                this.IsWaiterDebt = record.GetOrdinal("IsWaiterDebt");
                this.OrderId = record.GetOrdinal("OrderId");
            }
        }
    }
}
