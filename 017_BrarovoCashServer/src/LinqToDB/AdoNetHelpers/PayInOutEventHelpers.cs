/*
 * Maps rows of the PayInOutEvents table to PayInOutEvent objects and back using hand-written
 * ADO.NET commands. Each read path runs SELECT *, calls EnsureColumnIndices on the reader and then
 * Read for each row, so column ordinals are looked up once and cached in a static field for all
 * later reads. Writes go through Update and Insert, which bind the same parameters.
 * UpdateOrInsertAndDelete drives them inside the caller's transaction: it tries Update first,
 * inserts only when no row matched, then issues the deletes. Reference columns hold Guids: a write
 * stores the entity's Id, and a read turns the Guid back into an entity through
 * CashServerMappingSchema and the deserialization context.
 */
namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{   
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Runtime.CompilerServices;
    using global::LinqToDB.Data;
    using Brarovo.Data;
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using Brarovo.Framework.Data;   
    using Brarovo.CashServer.Data;        
    using Brarovo.CashServer.LinqToDB.MonoSerialization;     
   
    internal static class PayInOutEventHelpers
    {
        /// <summary>
        /// The SQL strings below spell the table name out literally rather than reading this
        /// constant, so a rename has to change both.
        /// </summary>
        internal const string TableName = "PayInOutEvents";

        internal const string PkIndexName = "PK_PayInOutEvents";

        /// <summary>
        /// Ordinal cache shared by every call in the process. It is null until the first reader
        /// arrives and is never replaced after that, so every later result set must list the
        /// columns in the same positions as the first one.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Throws InvalidOperationException instead of returning null, so a Read called before
        /// EnsureColumnIndices fails at once rather than with a null reference deep in the
        /// initializer.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices is null)
                {
                    throw new InvalidOperationException("Column indices for PayInOutEvent haven't been initialized yet.");
                }

                return columnIndices;
            }
        }

        /// <summary>
        /// Builds the cache only on the first call and ignores the record on every later call, so
        /// each read path can call this for every reader without cost.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices is null)
            {
                columnIndices = new ColumnIndicesContainer(record);
            }
        }

        /// <summary>
        /// Converts the reader's current row, which requires EnsureColumnIndices to have run on a
        /// reader of this table first. Id, Date, PaymentSum and IsWaiterDebt are read without a
        /// DBNull check, so those columns must hold a value in every row. Every other column yields
        /// null when the database value is DBNull.
        /// </summary>
        internal static PayInOutEvent Read(IDataRecord record, IDeserializationContext deserializationContext)
        {
            if (record is null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            if (deserializationContext is null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            // The enum columns pass their raw value to ConvertChangeType with the target type. The
            // entity columns pass their stored Guid plus the deserialization context to the
            // generic ConvertChangeType to obtain the referenced object, so resolving references
            // depends on what that context holds.
            PayInOutEvent payInOutEvent = new PayInOutEvent
            {
                Id = record.GetGuid(ColumnIndices.Id),
                Date = record.GetDateTime(ColumnIndices.Date),
                EventType = record.IsDBNull(ColumnIndices.EventType) ? (UserActionEventType?) null : (UserActionEventType) CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.EventType), typeof(UserActionEventType)),
                SessionId = record.IsDBNull(ColumnIndices.SessionId) ? (Guid?) null : record.GetGuid(ColumnIndices.SessionId),
                SessionNum = record.IsDBNull(ColumnIndices.SessionNum) ? (int?) null : record.GetInt32(ColumnIndices.SessionNum),
                AuthData = record.IsDBNull(ColumnIndices.AuthData) ? null : record.GetString(ColumnIndices.AuthData),
                Comment = record.IsDBNull(ColumnIndices.Comment) ? null : record.GetString(ColumnIndices.Comment),
                Cashier = record.IsDBNull(ColumnIndices.Cashier) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IUser>(record.GetGuid(ColumnIndices.Cashier), deserializationContext),
                Account = record.IsDBNull(ColumnIndices.Account) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IAccount>(record.GetGuid(ColumnIndices.Account), deserializationContext),
                AccountTo = record.IsDBNull(ColumnIndices.AccountTo) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IAccount>(record.GetGuid(ColumnIndices.AccountTo), deserializationContext),
                Counteragent = record.IsDBNull(ColumnIndices.Counteragent) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IUser>(record.GetGuid(ColumnIndices.Counteragent), deserializationContext),
                Type = record.IsDBNull(ColumnIndices.Type) ? (TransactionType?) null : (TransactionType) CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.Type), typeof(TransactionType)),
                PayInOutType = record.IsDBNull(ColumnIndices.PayInOutType) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IPayInOutType>(record.GetGuid(ColumnIndices.PayInOutType), deserializationContext),
                PaymentOwner = record.IsDBNull(ColumnIndices.PaymentOwner) ? null : record.GetString(ColumnIndices.PaymentOwner),
                PaymentSum = record.GetDecimal(ColumnIndices.PaymentSum),
                CashRegister = record.IsDBNull(ColumnIndices.CashRegister) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.ICashRegister>(record.GetGuid(ColumnIndices.CashRegister), deserializationContext),
                ExternalCashDrawer = record.IsDBNull(ColumnIndices.ExternalCashDrawer) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.ICashDrawer>(record.GetGuid(ColumnIndices.ExternalCashDrawer), deserializationContext),
                CashFlowCategory = record.IsDBNull(ColumnIndices.CashFlowCategory) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.ICashFlowCategory>(record.GetGuid(ColumnIndices.CashFlowCategory), deserializationContext),
                IsWaiterDebt = record.GetBoolean(ColumnIndices.IsWaiterDebt),
                OrderId = record.IsDBNull(ColumnIndices.OrderId) ? (Guid?) null : record.GetGuid(ColumnIndices.OrderId)
            };
            return payInOutEvent;
        }

        /// <summary>
        /// Creates a command on the connection, delegates to the command overload, and disposes the
        /// command afterwards, including when the read throws.
        /// </summary>
        internal static IReadOnlyList<PayInOutEvent> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
        {
            if (connection is null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            if (deserializationContext is null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            using (IDbCommand command = connection.CreateCommand())
            {
                return ReadAll(command, deserializationContext);
            }
        }

        internal static IReadOnlyList<PayInOutEvent> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
        {
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if (deserializationContext is null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            // Detaches any transaction a reused command carried, so the SELECT is issued without
            // one.
            command.Transaction = null;
            command.CommandText = "SELECT * FROM [PayInOutEvents]";
            List<PayInOutEvent> result = new List<PayInOutEvent>();
            using (IDataReader reader = command.ExecuteReader())
            {
                // The cache is filled from the reader's schema before any row is consumed, so it
                // is ready for the first Read call below.
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    // The reader itself is passed as the IDataRecord, exposing the row that Read()
                    // just advanced to.
                    result.Add(Read(reader, deserializationContext));
                }

                // An empty table yields an empty list, not null.
                return result;
            }
        }

        /// <summary>
        /// Looks up one event by Id on a fresh command that is disposed afterwards. It returns null
        /// when no row matches; otherwise only the first row read is converted.
        /// </summary>
        internal static PayInOutEvent ReadOrDefault(IDbConnection connection, Guid id, IDeserializationContext deserializationContext)
        {
            if (connection is null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            if (deserializationContext is null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM [PayInOutEvents] WHERE [Id]=@Id";
                command.AddParameter("Id", id);

                // Transaction is cleared after text and parameters are set, with the same effect
                // as in ReadAll.
                command.Transaction = null;
                using (IDataReader reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);
                    return reader.Read() ? Read(reader, deserializationContext) : null;
                }
            }
        }

        internal static PayInOutEvent ReadOrDefault(IDbCommand command, Guid id, IDeserializationContext deserializationContext)
        {
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if (deserializationContext is null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            command.CommandText = "SELECT * FROM [PayInOutEvents] WHERE [Id]=@Id";
            // The caller's command may still carry parameters from earlier use; clearing them
            // leaves only @Id bound.
            command.Parameters.Clear();
            command.AddParameter("Id", id);

            command.Transaction = null;
            using (IDataReader reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                return reader.Read() ? Read(reader, deserializationContext) : null;
            }
        }

        /// <summary>
        /// Writes every column of the event as a new row through the supplied command, replacing
        /// its text and parameters. The command's transaction is left as the caller set it, and the
        /// method returns whatever ExecuteNonQueryChecked reports.
        /// </summary>
        internal static int Insert(PayInOutEvent payInOutEvent, IDbCommand command)
        {
            if (payInOutEvent is null)
            {
                throw new ArgumentNullException(nameof(payInOutEvent));
            }

            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = "INSERT INTO [PayInOutEvents] ([Id], [Date], [EventType], [SessionId], [SessionNum], [AuthData], [Comment], [Cashier], [Account], [AccountTo], [Counteragent], [Type], [PayInOutType], [PaymentOwner], [PaymentSum], [CashRegister], [ExternalCashDrawer], [CashFlowCategory], [IsWaiterDebt], [OrderId]) VALUES (@Id, @Date, @EventType, @SessionId, @SessionNum, @AuthData, @Comment, @Cashier, @Account, @AccountTo, @Counteragent, @Type, @PayInOutType, @PaymentOwner, @PaymentSum, @CashRegister, @ExternalCashDrawer, @CashFlowCategory, @IsWaiterDebt, @OrderId)";
            // Clearing is required because UpdateOrInsertAndDelete reuses one command for updates,
            // inserts and deletes. Without it, the previous statement's parameters would remain
            // and the same names would be added a second time.
            command.Parameters.Clear();
            command.AddParameter("Id", payInOutEvent.Id);
            command.AddParameter("Date", payInOutEvent.Date);
            // Nullable enums go through the mapping schema's ConvertParameterValue instead of the
            // ?? DBNull.Value pattern used for the other nullable values.
            command.AddParameter("EventType", CashServerMappingSchema.Instance.ConvertParameterValue(payInOutEvent.EventType, typeof(UserActionEventType)));
            // For nullable values and strings, null becomes DBNull.Value, which is how ADO.NET
            // parameters express SQL NULL.
            command.AddParameter("SessionId", (object) payInOutEvent.SessionId ?? DBNull.Value);
            command.AddParameter("SessionNum", (object) payInOutEvent.SessionNum ?? DBNull.Value);
            command.AddParameter("AuthData", (object) payInOutEvent.AuthData ?? DBNull.Value);
            command.AddParameter("Comment", (object) payInOutEvent.Comment ?? DBNull.Value);
            // Referenced entities are stored by Id, and each must implement IWithId<Guid> or the
            // cast throws InvalidCastException. For example, a null Cashier yields a null Id
            // through ?. and is stored as DBNull, while a Cashier whose Id is g stores g.
            command.AddParameter("Cashier", (object) ((IWithId<Guid>) payInOutEvent.Cashier)?.Id ?? DBNull.Value);
            command.AddParameter("Account", (object) ((IWithId<Guid>) payInOutEvent.Account)?.Id ?? DBNull.Value);
            command.AddParameter("AccountTo", (object) ((IWithId<Guid>) payInOutEvent.AccountTo)?.Id ?? DBNull.Value);
            command.AddParameter("Counteragent", (object) ((IWithId<Guid>) payInOutEvent.Counteragent)?.Id ?? DBNull.Value);
            command.AddParameter("Type", CashServerMappingSchema.Instance.ConvertParameterValue(payInOutEvent.Type, typeof(TransactionType)));
            command.AddParameter("PayInOutType", (object) ((IWithId<Guid>) payInOutEvent.PayInOutType)?.Id ?? DBNull.Value);
            command.AddParameter("PaymentOwner", (object) payInOutEvent.PaymentOwner ?? DBNull.Value);
            // Values that Read takes without a null check (Id, Date, PaymentSum, IsWaiterDebt) are
            // bound as-is here as well.
            command.AddParameter("PaymentSum", payInOutEvent.PaymentSum);
            command.AddParameter("CashRegister", (object) ((IWithId<Guid>) payInOutEvent.CashRegister)?.Id ?? DBNull.Value);
            command.AddParameter("ExternalCashDrawer", (object) ((IWithId<Guid>) payInOutEvent.ExternalCashDrawer)?.Id ?? DBNull.Value);
            command.AddParameter("CashFlowCategory", (object) ((IWithId<Guid>) payInOutEvent.CashFlowCategory)?.Id ?? DBNull.Value);
            command.AddParameter("IsWaiterDebt", payInOutEvent.IsWaiterDebt);
            command.AddParameter("OrderId", (object) payInOutEvent.OrderId ?? DBNull.Value);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Overwrites all non-key columns of the row whose Id equals the event's Id, binding the
        /// same parameters as Insert. UpdateOrInsertAndDelete compares the returned value with 1 to
        /// decide whether the row existed.
        /// </summary>
        internal static int Update(PayInOutEvent payInOutEvent, IDbCommand command)
        {
            if (payInOutEvent is null)
            {
                throw new ArgumentNullException(nameof(payInOutEvent));
            }

            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = "UPDATE [PayInOutEvents] SET [Date]=@Date, [EventType]=@EventType, [SessionId]=@SessionId, [SessionNum]=@SessionNum, [AuthData]=@AuthData, [Comment]=@Comment, [Cashier]=@Cashier, [Account]=@Account, [AccountTo]=@AccountTo, [Counteragent]=@Counteragent, [Type]=@Type, [PayInOutType]=@PayInOutType, [PaymentOwner]=@PaymentOwner, [PaymentSum]=@PaymentSum, [CashRegister]=@CashRegister, [ExternalCashDrawer]=@ExternalCashDrawer, [CashFlowCategory]=@CashFlowCategory, [IsWaiterDebt]=@IsWaiterDebt, [OrderId]=@OrderId WHERE [Id]=@Id";
            command.Parameters.Clear();
            // Id is bound only for the WHERE clause, so an update never changes a row's key.
            command.AddParameter("Id", payInOutEvent.Id);
            command.AddParameter("Date", payInOutEvent.Date);
            command.AddParameter("EventType", CashServerMappingSchema.Instance.ConvertParameterValue(payInOutEvent.EventType, typeof(UserActionEventType)));
            command.AddParameter("SessionId", (object) payInOutEvent.SessionId ?? DBNull.Value);
            command.AddParameter("SessionNum", (object) payInOutEvent.SessionNum ?? DBNull.Value);
            command.AddParameter("AuthData", (object) payInOutEvent.AuthData ?? DBNull.Value);
            command.AddParameter("Comment", (object) payInOutEvent.Comment ?? DBNull.Value);
            command.AddParameter("Cashier", (object) ((IWithId<Guid>) payInOutEvent.Cashier)?.Id ?? DBNull.Value);
            command.AddParameter("Account", (object) ((IWithId<Guid>) payInOutEvent.Account)?.Id ?? DBNull.Value);
            command.AddParameter("AccountTo", (object) ((IWithId<Guid>) payInOutEvent.AccountTo)?.Id ?? DBNull.Value);
            command.AddParameter("Counteragent", (object) ((IWithId<Guid>) payInOutEvent.Counteragent)?.Id ?? DBNull.Value);
            command.AddParameter("Type", CashServerMappingSchema.Instance.ConvertParameterValue(payInOutEvent.Type, typeof(TransactionType)));
            command.AddParameter("PayInOutType", (object) ((IWithId<Guid>) payInOutEvent.PayInOutType)?.Id ?? DBNull.Value);
            command.AddParameter("PaymentOwner", (object) payInOutEvent.PaymentOwner ?? DBNull.Value);
            command.AddParameter("PaymentSum", payInOutEvent.PaymentSum);
            command.AddParameter("CashRegister", (object) ((IWithId<Guid>) payInOutEvent.CashRegister)?.Id ?? DBNull.Value);
            command.AddParameter("ExternalCashDrawer", (object) ((IWithId<Guid>) payInOutEvent.ExternalCashDrawer)?.Id ?? DBNull.Value);
            command.AddParameter("CashFlowCategory", (object) ((IWithId<Guid>) payInOutEvent.CashFlowCategory)?.Id ?? DBNull.Value);
            command.AddParameter("IsWaiterDebt", payInOutEvent.IsWaiterDebt);
            command.AddParameter("OrderId", (object) payInOutEvent.OrderId ?? DBNull.Value);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Wraps the single event in an array; the null check on transaction happens in
        /// UpdateOrInsertAndDelete, which this call reaches.
        /// </summary>
        internal static void UpdateOrInsert(PayInOutEvent payInOutEvent, IDbTransaction transaction)
        {
            if (payInOutEvent is null)
            {
                throw new ArgumentNullException(nameof(payInOutEvent));
            }

            UpdateOrInsert(new[]{payInOutEvent}, transaction);
        }

        /// <summary>
        /// Upsert without deletes: passes an empty id list and no onUpdate callback.
        /// </summary>
        internal static void UpdateOrInsert(IReadOnlyCollection<PayInOutEvent> payInOutEvents, IDbTransaction transaction)
        {
            UpdateOrInsertAndDelete(payInOutEvents, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Runs every statement on one command enlisted in the caller's transaction and neither
        /// commits nor rolls back, so the caller owns the outcome. An exception from any statement
        /// propagates, leaving the earlier statements pending in that transaction. Empty
        /// collections execute nothing.
        /// </summary>
        internal static void UpdateOrInsertAndDelete(IReadOnlyCollection<PayInOutEvent> payInOutEvents, IReadOnlyCollection<Guid> idsToDelete, IDbTransaction transaction, Action<PayInOutEvent> onUpdate = null)
        {
            if (payInOutEvents is null)
            {
                throw new ArgumentNullException(nameof(payInOutEvents));
            }

            if (idsToDelete is null)
            {
                throw new ArgumentNullException(nameof(idsToDelete));
            }

            if (transaction is null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            // The command is created on the transaction's own connection so that it can be
            // enlisted in that transaction on the next line.
            using (IDbCommand command = transaction.Connection.CreateCommand())
            {
                command.Transaction = transaction;
                foreach (PayInOutEvent payInOutEvent in payInOutEvents)
                {
                    // An event whose Id already exists updates one row and triggers onUpdate. An
                    // event with a new Id updates zero rows and is inserted without onUpdate being
                    // called; any result other than 1 takes the Insert branch.
                    if (Update(payInOutEvent, command) == 1)
                    {
                        onUpdate?.Invoke(payInOutEvent);
                    }
                    else
                    {   
                        Insert(payInOutEvent, command);
                    }   
                }

                // Deletes run only after all upserts, so an Id that appears in both lists ends up
                // deleted.
                foreach (Guid id in idsToDelete)
                {
                    // The text is set on every pass because the Update and Insert calls above
                    // replaced it.
                    command.CommandText = "DELETE FROM [PayInOutEvents] WHERE [Id]=@Id";
                    command.Parameters.Clear();
                    command.AddParameter("Id", id);
                    command.ExecuteNonQueryChecked();
                }
            }
        }

        /// <summary>
        /// Holds the ordinals of the twenty columns Read uses, each looked up by name once.
        /// GetOrdinal fails when the result set lacks one of these names, so construction fails
        /// before any row is converted.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            internal readonly int Id;

            internal readonly int Date;

            internal readonly int EventType;

            internal readonly int SessionId;

            internal readonly int SessionNum;

            internal readonly int AuthData;

            internal readonly int Comment;

            internal readonly int Cashier;

            internal readonly int Account;

            internal readonly int AccountTo;

            internal readonly int Counteragent;

            internal readonly int Type;

            internal readonly int PayInOutType;

            internal readonly int PaymentOwner;

            internal readonly int PaymentSum;

            internal readonly int CashRegister;

            internal readonly int ExternalCashDrawer;

            internal readonly int CashFlowCategory;

            internal readonly int IsWaiterDebt;

            internal readonly int OrderId;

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
