/*
 * Maps rows of the OrderPaymentEvents table to OrderPaymentEvent objects and back through plain
 * ADO.NET commands. Reading goes through Read, which pulls one row using column ordinals cached in
 * a shared static container; each reading method first calls EnsureColumnIndices on its reader so
 * that this cache gets filled from the first result set seen. Writing binds one parameter per
 * column, turning null values into DBNull and referenced objects into their Id.
 * UpdateOrInsertAndDelete ties the writes together inside a caller's transaction: each event is
 * updated by Id, inserted when no row matched, and then the listed Ids are deleted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    /// <summary>
    /// Static helper with no per-call state except the cached column ordinals, so every caller in
    /// the process shares the same ordinal map once it has been built.
    /// </summary>
    internal static class OrderPaymentEventHelpers
    {
        /// <summary>
        /// Used to build the SELECT and DELETE statements, while the INSERT and UPDATE texts spell
        /// the table name out literally, so a rename has to touch both the constant and those two
        /// SQL strings.
        /// </summary>
        internal const string TableName = "OrderPaymentEvents";
        internal const string PkIndexName = "PK_OrderPaymentEvents";

        /// <summary>
        /// Stays null until the first reader passes through EnsureColumnIndices; after that it is
        /// never replaced, so the ordinals from that first result set are reused for every later
        /// row.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;
        /// <summary>
        /// Gate for Read: calling Read on a record before any EnsureColumnIndices call throws
        /// InvalidOperationException instead of reading with unset ordinals, which would all be
        /// zero.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices =>
            columnIndices ?? throw new InvalidOperationException("Column indices for OrderPaymentEvent haven't been initialized yet.");

        /// <summary>
        /// Must be called with a reader before Read is used on it. Only the first call has an
        /// effect, so every query whose rows go through Read has to return the same columns; the
        /// SELECT * statements here all target the same table and meet that.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            // Later calls see a non-null container and return at once, which avoids a GetOrdinal
            // lookup per column on every query.
            if (columnIndices == null)
                columnIndices = new ColumnIndicesContainer(record);
        }

        /// <summary>
        /// Holds the position of each column in the result set, looked up by name once so that Read
        /// can use the faster ordinal accessors for each row.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            internal readonly int Id;
            internal readonly int Date;
            /// <summary>
            /// Holds the ordinal of the column named Auth, which Read copies into the AuthString
            /// property, so the field name follows the property rather than the column.
            /// </summary>
            internal readonly int AuthString;
            internal readonly int OrderId;
            internal readonly int Waiter;
            internal readonly int OrderNum;
            internal readonly int TableNum;
            internal readonly int RestaurantSection;
            internal readonly int OrderSum;
            internal readonly int ReceiptsSum;
            internal readonly int OrderSumAfterDiscount;
            internal readonly int IsBanquet;
            internal readonly int OpenTime;
            internal readonly int CloseTime;
            internal readonly int PrechequeTime;
            internal readonly int NumGuests;
            internal readonly int ProblemOpName;
            internal readonly int Storned;
            internal readonly int SessionId;
            internal readonly int SessionNum;
            internal readonly int Cashier;
            internal readonly int CashRegister;
            internal readonly int FiscalChequeNumbersString;
            internal readonly int SumCash;
            internal readonly int SumCard;
            internal readonly int DiscountPercent;
            internal readonly int DiscountString;
            internal readonly int CustomerIdsString;
            internal readonly int DocumentPaymentType;
            internal readonly int SumCredit;
            internal readonly int SumPrepay;
            internal readonly int ChangeSum;
            internal readonly int WriteoffReason;
            internal readonly int WriteoffUser;
            internal readonly int Counteragent;
            internal readonly int WriteoffRatio;
            internal readonly int WriteoffStore;
            internal readonly int VersionCompatibility;
            internal readonly int IsDelivery;
            internal readonly int Divisions;
            internal readonly int GroupOrderInfoString;
            internal readonly int SourceOrderInfoString;
            internal readonly int VatInvoiceId;
            internal readonly int PriceCategoryData;
            internal readonly int OrderTypeId;
            internal readonly int OriginName;
            internal readonly int IsDeleted;
            internal readonly int Comment;
            internal readonly int ExternalNumber;
            internal readonly int WaiterTeam;
            internal readonly int CouponsData;
            internal readonly int PublicDataString;

            /// <summary>
            /// Resolves every column by name from the record's schema; GetOrdinal fails if a column
            /// is missing, so a table without one of these columns fails on the first read rather
            /// than mapping data to the wrong fields.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                Id = record.GetOrdinal("Id");
                Date = record.GetOrdinal("Date");
                // The database column is Auth while the entity property is AuthString, and the
                // INSERT and UPDATE statements use the same Auth name.
                AuthString = record.GetOrdinal("Auth");
                OrderId = record.GetOrdinal("OrderId");
                Waiter = record.GetOrdinal("Waiter");
                OrderNum = record.GetOrdinal("OrderNum");
                TableNum = record.GetOrdinal("TableNum");
                RestaurantSection = record.GetOrdinal("RestaurantSection");
                OrderSum = record.GetOrdinal("OrderSum");
                ReceiptsSum = record.GetOrdinal("ReceiptsSum");
                OrderSumAfterDiscount = record.GetOrdinal("OrderSumAfterDiscount");
                IsBanquet = record.GetOrdinal("IsBanquet");
                OpenTime = record.GetOrdinal("OpenTime");
                CloseTime = record.GetOrdinal("CloseTime");
                PrechequeTime = record.GetOrdinal("PrechequeTime");
                NumGuests = record.GetOrdinal("NumGuests");
                ProblemOpName = record.GetOrdinal("ProblemOpName");
                Storned = record.GetOrdinal("Storned");
                SessionId = record.GetOrdinal("SessionId");
                SessionNum = record.GetOrdinal("SessionNum");
                Cashier = record.GetOrdinal("Cashier");
                CashRegister = record.GetOrdinal("CashRegister");
                FiscalChequeNumbersString = record.GetOrdinal("FiscalChequeNumbersString");
                SumCash = record.GetOrdinal("SumCash");
                SumCard = record.GetOrdinal("SumCard");
                DiscountPercent = record.GetOrdinal("DiscountPercent");
                DiscountString = record.GetOrdinal("DiscountString");
                CustomerIdsString = record.GetOrdinal("CustomerIdsString");
                DocumentPaymentType = record.GetOrdinal("DocumentPaymentType");
                SumCredit = record.GetOrdinal("SumCredit");
                SumPrepay = record.GetOrdinal("SumPrepay");
                ChangeSum = record.GetOrdinal("ChangeSum");
                WriteoffReason = record.GetOrdinal("WriteoffReason");
                WriteoffUser = record.GetOrdinal("WriteoffUser");
                Counteragent = record.GetOrdinal("Counteragent");
                WriteoffRatio = record.GetOrdinal("WriteoffRatio");
                WriteoffStore = record.GetOrdinal("WriteoffStore");
                VersionCompatibility = record.GetOrdinal("VersionCompatibility");
                IsDelivery = record.GetOrdinal("IsDelivery");
                Divisions = record.GetOrdinal("Divisions");
                GroupOrderInfoString = record.GetOrdinal("GroupOrderInfoString");
                SourceOrderInfoString = record.GetOrdinal("SourceOrderInfoString");
                VatInvoiceId = record.GetOrdinal("VatInvoiceId");
                PriceCategoryData = record.GetOrdinal("PriceCategoryData");
                OrderTypeId = record.GetOrdinal("OrderTypeId");
                OriginName = record.GetOrdinal("OriginName");
                IsDeleted = record.GetOrdinal("IsDeleted");
                Comment = record.GetOrdinal("Comment");
                ExternalNumber = record.GetOrdinal("ExternalNumber");
                WaiterTeam = record.GetOrdinal("WaiterTeam");
                CouponsData = record.GetOrdinal("CouponsData");
                PublicDataString = record.GetOrdinal("PublicDataString");
            }
        }

        /// <summary>
        /// Builds one entity from the reader's current row, so the caller must already have
        /// advanced the reader with Read and filled the ordinal cache. Columns that hold plain
        /// values and may be NULL are checked with IsDBNull and become null; columns read without
        /// that check are taken as non-nullable in the table. Columns holding another entity's Guid
        /// are turned into the referenced object by
        /// CashServerMappingSchema.Instance.ConvertChangeType using the given deserialization
        /// context, which is why the context is required even though most columns ignore it.
        /// </summary>
        internal static OrderPaymentEvent Read(IDataRecord record, IDeserializationContext deserializationContext)
        {
            // Both arguments are checked up front because the context is only used lazily inside
            // the initializer, and a null there would only surface on rows with a non-NULL
            // reference column.
            if (record == null) throw new ArgumentNullException(nameof(record));
            if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));

            // VersionCompatibility is stored as an int and cast back to the enum here, mirroring
            // the int cast in Insert and Update; for example a stored 2 becomes the enum member
            // whose value is 2, with no check that such a member exists. VatInvoiceId and
            // OrderTypeId stay raw Guid values and are not resolved through the mapping schema.
            return new OrderPaymentEvent
            {
                Id = record.GetGuid(ColumnIndices.Id),
                Date = record.GetDateTime(ColumnIndices.Date),
                AuthString = record.IsDBNull(ColumnIndices.AuthString) ? null : record.GetString(ColumnIndices.AuthString),
                OrderId = record.GetGuid(ColumnIndices.OrderId),
                Waiter = record.IsDBNull(ColumnIndices.Waiter) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IUser>(record.GetGuid(ColumnIndices.Waiter), deserializationContext),
                OrderNum = record.GetInt32(ColumnIndices.OrderNum),
                TableNum = record.IsDBNull(ColumnIndices.TableNum) ? null : record.GetString(ColumnIndices.TableNum),
                RestaurantSection = record.IsDBNull(ColumnIndices.RestaurantSection) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IRestaurantSection>(record.GetGuid(ColumnIndices.RestaurantSection), deserializationContext),
                OrderSum = record.GetDecimal(ColumnIndices.OrderSum),
                ReceiptsSum = record.GetDecimal(ColumnIndices.ReceiptsSum),
                OrderSumAfterDiscount = record.GetDecimal(ColumnIndices.OrderSumAfterDiscount),
                IsBanquet = record.GetBoolean(ColumnIndices.IsBanquet),
                OpenTime = record.GetDateTime(ColumnIndices.OpenTime),
                CloseTime = record.IsDBNull(ColumnIndices.CloseTime) ? null : record.GetDateTime(ColumnIndices.CloseTime),
                PrechequeTime = record.IsDBNull(ColumnIndices.PrechequeTime) ? null : record.GetDateTime(ColumnIndices.PrechequeTime),
                NumGuests = record.GetInt32(ColumnIndices.NumGuests),
                ProblemOpName = record.IsDBNull(ColumnIndices.ProblemOpName) ? null : record.GetString(ColumnIndices.ProblemOpName),
                Storned = record.GetBoolean(ColumnIndices.Storned),
                SessionId = record.GetGuid(ColumnIndices.SessionId),
                SessionNum = record.GetInt32(ColumnIndices.SessionNum),
                Cashier = record.IsDBNull(ColumnIndices.Cashier) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IUser>(record.GetGuid(ColumnIndices.Cashier), deserializationContext),
                CashRegister = record.IsDBNull(ColumnIndices.CashRegister) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.ICashRegister>(record.GetGuid(ColumnIndices.CashRegister), deserializationContext),
                FiscalChequeNumbersString = record.IsDBNull(ColumnIndices.FiscalChequeNumbersString) ? null : record.GetString(ColumnIndices.FiscalChequeNumbersString),
                SumCash = record.GetDecimal(ColumnIndices.SumCash),
                SumCard = record.GetDecimal(ColumnIndices.SumCard),
                DiscountPercent = record.GetDecimal(ColumnIndices.DiscountPercent),
                DiscountString = record.IsDBNull(ColumnIndices.DiscountString) ? null : record.GetString(ColumnIndices.DiscountString),
                CustomerIdsString = record.IsDBNull(ColumnIndices.CustomerIdsString) ? null : record.GetString(ColumnIndices.CustomerIdsString),
                DocumentPaymentType = record.IsDBNull(ColumnIndices.DocumentPaymentType) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IPaymentType>(record.GetGuid(ColumnIndices.DocumentPaymentType), deserializationContext),
                SumCredit = record.GetDecimal(ColumnIndices.SumCredit),
                SumPrepay = record.GetDecimal(ColumnIndices.SumPrepay),
                ChangeSum = record.GetDecimal(ColumnIndices.ChangeSum),
                WriteoffReason = record.IsDBNull(ColumnIndices.WriteoffReason) ? null : record.GetString(ColumnIndices.WriteoffReason),
                WriteoffUser = record.IsDBNull(ColumnIndices.WriteoffUser) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IUser>(record.GetGuid(ColumnIndices.WriteoffUser), deserializationContext),
                Counteragent = record.IsDBNull(ColumnIndices.Counteragent) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IUser>(record.GetGuid(ColumnIndices.Counteragent), deserializationContext),
                WriteoffRatio = record.GetInt32(ColumnIndices.WriteoffRatio),
                WriteoffStore = record.IsDBNull(ColumnIndices.WriteoffStore) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IStore>(record.GetGuid(ColumnIndices.WriteoffStore), deserializationContext),
                VersionCompatibility = (Brarovo.Data.SalesVersionCompatibility)record.GetInt32(ColumnIndices.VersionCompatibility),
                IsDelivery = record.GetBoolean(ColumnIndices.IsDelivery),
                Divisions = record.GetInt32(ColumnIndices.Divisions),
                GroupOrderInfoString = record.IsDBNull(ColumnIndices.GroupOrderInfoString) ? null : record.GetString(ColumnIndices.GroupOrderInfoString),
                SourceOrderInfoString = record.IsDBNull(ColumnIndices.SourceOrderInfoString) ? null : record.GetString(ColumnIndices.SourceOrderInfoString),
                VatInvoiceId = record.IsDBNull(ColumnIndices.VatInvoiceId) ? null : record.GetGuid(ColumnIndices.VatInvoiceId),
                PriceCategoryData = record.IsDBNull(ColumnIndices.PriceCategoryData) ? null : record.GetString(ColumnIndices.PriceCategoryData),
                OrderTypeId = record.IsDBNull(ColumnIndices.OrderTypeId) ? null : record.GetGuid(ColumnIndices.OrderTypeId),
                OriginName = record.IsDBNull(ColumnIndices.OriginName) ? null : record.GetString(ColumnIndices.OriginName),
                IsDeleted = record.GetBoolean(ColumnIndices.IsDeleted),
                Comment = record.IsDBNull(ColumnIndices.Comment) ? null : record.GetString(ColumnIndices.Comment),
                ExternalNumber = record.IsDBNull(ColumnIndices.ExternalNumber) ? null : record.GetString(ColumnIndices.ExternalNumber),
                WaiterTeam = record.IsDBNull(ColumnIndices.WaiterTeam) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IWaiterTeam>(record.GetGuid(ColumnIndices.WaiterTeam), deserializationContext),
                CouponsData = record.IsDBNull(ColumnIndices.CouponsData) ? null : record.GetString(ColumnIndices.CouponsData),
                PublicDataString = record.IsDBNull(ColumnIndices.PublicDataString) ? null : record.GetString(ColumnIndices.PublicDataString),
            };
        }

        /// <summary>
        /// Convenience overload that creates and disposes its own command on the given connection,
        /// delegating the query and row loop to the command overload.
        /// </summary>
        internal static IReadOnlyList<OrderPaymentEvent> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));

            // The command is disposed when the list has been built; the returned list does not
            // depend on it.
            using (var command = connection.CreateCommand())
            {
                return ReadAll(command, deserializationContext);
            }
        }

        /// <summary>
        /// Loads every row of the table into memory. The given command is overwritten: its text is
        /// replaced and its transaction is set to null before execution.
        /// </summary>
        internal static IReadOnlyList<OrderPaymentEvent> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));

            // The query is executed with no transaction attached to the command.
            command.Transaction = null;
            // SELECT * is what makes the cached ordinals depend on the table's physical column
            // order; the column names, not the order, are what Read relies on once
            // EnsureColumnIndices has resolved them.
            command.CommandText = $@"SELECT * FROM [{TableName}]";

            // An empty table yields an empty list rather than null.
            var helpers = new List<OrderPaymentEvent>();

            // The reader is disposed before the list is returned, so every row has been
            // materialized by then.
            using (var reader = command.ExecuteReader())
            {
                // Called before the first Read so the ordinal cache exists even when the table is
                // empty and no row is read.
                EnsureColumnIndices(reader);

                // Each row is converted immediately because a data reader only exposes the current
                // row.
                while (reader.Read())
                {
                    helpers.Add(Read(reader, deserializationContext));
                }

                // Returned from inside the using block; the reader is still disposed on the way
                // out.
                return helpers;
            }
        }

        /// <summary>
        /// Looks up a single event by primary key on a fresh command and returns null when no row
        /// has that Id.
        /// </summary>
        internal static OrderPaymentEvent ReadOrDefault(IDbConnection connection, Guid id, IDeserializationContext deserializationContext)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));

            using (var command = connection.CreateCommand())
            {
                // The Id is passed as a parameter rather than concatenated into the SQL text, so
                // only the table name is interpolated.
                command.CommandText = $@"SELECT * FROM [{TableName}] WHERE [Id]=@Id";
                // A freshly created command has no parameters yet, so no Clear call is needed
                // here, unlike the command overload below.
                command.AddParameter("Id", id);
                // As in ReadAll, the lookup runs with no transaction attached to the command.
                command.Transaction = null;

                using (var reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);

                    // Only the first row is read; since Id is the key there is at most one. With
                    // no matching row, Read returns false and the method yields null.
                    return reader.Read() ? Read(reader, deserializationContext) : null;
                }
            }
        }

        /// <summary>
        /// Same lookup as the connection overload but reusing a caller-supplied command, which is
        /// why it clears the command's parameters and resets its transaction before running.
        /// </summary>
        internal static OrderPaymentEvent ReadOrDefault(IDbCommand command, Guid id, IDeserializationContext deserializationContext)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));

            command.CommandText = $@"SELECT * FROM [{TableName}] WHERE [Id]=@Id";
            // A reused command may still carry parameters from an earlier call, such as the full
            // set left behind by Insert or Update, so they are cleared before the single Id
            // parameter is added.
            command.Parameters.Clear();
            command.AddParameter("Id", id);
            // Any transaction the caller attached to the command is cleared, so the read runs
            // outside it.
            command.Transaction = null;

            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);

                // Returns null when no row matches, the same contract as the connection overload.
                return reader.Read() ? Read(reader, deserializationContext) : null;
            }
        }

        /// <summary>
        /// Writes one new row from the entity using the caller's command, including whatever
        /// transaction the caller set on it. Returns the value of ExecuteNonQueryChecked, which
        /// UpdateOrInsertAndDelete does not inspect for inserts.
        /// </summary>
        internal static int Insert(OrderPaymentEvent orderPaymentEvent, IDbCommand command)
        {
            if (orderPaymentEvent == null) throw new ArgumentNullException(nameof(orderPaymentEvent));
            if (command == null) throw new ArgumentNullException(nameof(command));

            // The column and parameter lists must stay in step with each other, with the
            // AddParameter calls below and with the column names in ColumnIndicesContainer; a
            // column added to the table needs a change in all four places.
            command.CommandText = @"
INSERT INTO [OrderPaymentEvents]
    ([Id], [Date], [Auth], [OrderId], [Waiter], [OrderNum], [TableNum], [RestaurantSection], [OrderSum], [ReceiptsSum], [OrderSumAfterDiscount], [IsBanquet], [OpenTime], [CloseTime], [PrechequeTime], [NumGuests], [ProblemOpName], [Storned], [SessionId], [SessionNum], [Cashier], [CashRegister], [FiscalChequeNumbersString], [SumCash], [SumCard], [DiscountPercent], [DiscountString], [CustomerIdsString], [DocumentPaymentType], [SumCredit], [SumPrepay], [ChangeSum], [WriteoffReason], [WriteoffUser], [Counteragent], [WriteoffRatio], [WriteoffStore], [VersionCompatibility], [IsDelivery], [Divisions], [GroupOrderInfoString], [SourceOrderInfoString], [VatInvoiceId], [PriceCategoryData], [OrderTypeId], [OriginName], [IsDeleted], [Comment], [ExternalNumber], [WaiterTeam], [CouponsData], [PublicDataString])
    VALUES (@Id, @Date, @Auth, @OrderId, @Waiter, @OrderNum, @TableNum, @RestaurantSection, @OrderSum, @ReceiptsSum, @OrderSumAfterDiscount, @IsBanquet, @OpenTime, @CloseTime, @PrechequeTime, @NumGuests, @ProblemOpName, @Storned, @SessionId, @SessionNum, @Cashier, @CashRegister, @FiscalChequeNumbersString, @SumCash, @SumCard, @DiscountPercent, @DiscountString, @CustomerIdsString, @DocumentPaymentType, @SumCredit, @SumPrepay, @ChangeSum, @WriteoffReason, @WriteoffUser, @Counteragent, @WriteoffRatio, @WriteoffStore, @VersionCompatibility, @IsDelivery, @Divisions, @GroupOrderInfoString, @SourceOrderInfoString, @VatInvoiceId, @PriceCategoryData, @OrderTypeId, @OriginName, @IsDeleted, @Comment, @ExternalNumber, @WaiterTeam, @CouponsData, @PublicDataString)";

            // Required because UpdateOrInsertAndDelete calls Insert on the same command right
            // after Update has bound its own parameters with identical names; without clearing,
            // every name would be bound twice.
            command.Parameters.Clear();

            command.AddParameter("Id", orderPaymentEvent.Id);
            command.AddParameter("Date", orderPaymentEvent.Date);
            // Null strings are sent as DBNull.Value; the object cast is needed so the
            // null-coalescing expression has a common type between string and DBNull.
            command.AddParameter("Auth", orderPaymentEvent.AuthString ?? (object)DBNull.Value);
            command.AddParameter("OrderId", orderPaymentEvent.OrderId);
            // Reference properties are stored by their Id only. A null Waiter becomes DBNull,
            // while a non-null one writes its Id, which Read later turns back into an object
            // through the mapping schema.
            command.AddParameter("Waiter", orderPaymentEvent.Waiter?.Id ?? (object)DBNull.Value);
            command.AddParameter("OrderNum", orderPaymentEvent.OrderNum);
            command.AddParameter("TableNum", orderPaymentEvent.TableNum ?? (object)DBNull.Value);
            command.AddParameter("RestaurantSection", orderPaymentEvent.RestaurantSection?.Id ?? (object)DBNull.Value);
            command.AddParameter("OrderSum", orderPaymentEvent.OrderSum);
            command.AddParameter("ReceiptsSum", orderPaymentEvent.ReceiptsSum);
            command.AddParameter("OrderSumAfterDiscount", orderPaymentEvent.OrderSumAfterDiscount);
            command.AddParameter("IsBanquet", orderPaymentEvent.IsBanquet);
            command.AddParameter("OpenTime", orderPaymentEvent.OpenTime);
            command.AddParameter("CloseTime", orderPaymentEvent.CloseTime ?? (object)DBNull.Value);
            command.AddParameter("PrechequeTime", orderPaymentEvent.PrechequeTime ?? (object)DBNull.Value);
            command.AddParameter("NumGuests", orderPaymentEvent.NumGuests);
            command.AddParameter("ProblemOpName", orderPaymentEvent.ProblemOpName ?? (object)DBNull.Value);
            command.AddParameter("Storned", orderPaymentEvent.Storned);
            command.AddParameter("SessionId", orderPaymentEvent.SessionId);
            command.AddParameter("SessionNum", orderPaymentEvent.SessionNum);
            command.AddParameter("Cashier", orderPaymentEvent.Cashier?.Id ?? (object)DBNull.Value);
            command.AddParameter("CashRegister", orderPaymentEvent.CashRegister?.Id ?? (object)DBNull.Value);
            command.AddParameter("FiscalChequeNumbersString", orderPaymentEvent.FiscalChequeNumbersString ?? (object)DBNull.Value);
            command.AddParameter("SumCash", orderPaymentEvent.SumCash);
            command.AddParameter("SumCard", orderPaymentEvent.SumCard);
            command.AddParameter("DiscountPercent", orderPaymentEvent.DiscountPercent);
            command.AddParameter("DiscountString", orderPaymentEvent.DiscountString ?? (object)DBNull.Value);
            command.AddParameter("CustomerIdsString", orderPaymentEvent.CustomerIdsString ?? (object)DBNull.Value);
            command.AddParameter("DocumentPaymentType", orderPaymentEvent.DocumentPaymentType?.Id ?? (object)DBNull.Value);
            command.AddParameter("SumCredit", orderPaymentEvent.SumCredit);
            command.AddParameter("SumPrepay", orderPaymentEvent.SumPrepay);
            command.AddParameter("ChangeSum", orderPaymentEvent.ChangeSum);
            command.AddParameter("WriteoffReason", orderPaymentEvent.WriteoffReason ?? (object)DBNull.Value);
            command.AddParameter("WriteoffUser", orderPaymentEvent.WriteoffUser?.Id ?? (object)DBNull.Value);
            command.AddParameter("Counteragent", orderPaymentEvent.Counteragent?.Id ?? (object)DBNull.Value);
            command.AddParameter("WriteoffRatio", orderPaymentEvent.WriteoffRatio);
            command.AddParameter("WriteoffStore", orderPaymentEvent.WriteoffStore?.Id ?? (object)DBNull.Value);
            // Stored as the enum's underlying int, the counterpart of the cast in Read.
            command.AddParameter("VersionCompatibility", (int)orderPaymentEvent.VersionCompatibility);
            command.AddParameter("IsDelivery", orderPaymentEvent.IsDelivery);
            command.AddParameter("Divisions", orderPaymentEvent.Divisions);
            command.AddParameter("GroupOrderInfoString", orderPaymentEvent.GroupOrderInfoString ?? (object)DBNull.Value);
            command.AddParameter("SourceOrderInfoString", orderPaymentEvent.SourceOrderInfoString ?? (object)DBNull.Value);
            command.AddParameter("VatInvoiceId", orderPaymentEvent.VatInvoiceId ?? (object)DBNull.Value);
            command.AddParameter("PriceCategoryData", orderPaymentEvent.PriceCategoryData ?? (object)DBNull.Value);
            command.AddParameter("OrderTypeId", orderPaymentEvent.OrderTypeId ?? (object)DBNull.Value);
            command.AddParameter("OriginName", orderPaymentEvent.OriginName ?? (object)DBNull.Value);
            command.AddParameter("IsDeleted", orderPaymentEvent.IsDeleted);
            command.AddParameter("Comment", orderPaymentEvent.Comment ?? (object)DBNull.Value);
            command.AddParameter("ExternalNumber", orderPaymentEvent.ExternalNumber ?? (object)DBNull.Value);
            command.AddParameter("WaiterTeam", orderPaymentEvent.WaiterTeam?.Id ?? (object)DBNull.Value);
            command.AddParameter("CouponsData", orderPaymentEvent.CouponsData ?? (object)DBNull.Value);
            command.AddParameter("PublicDataString", orderPaymentEvent.PublicDataString ?? (object)DBNull.Value);

            // The return value is treated by callers as the number of affected rows; for a single
            // INSERT that succeeds it is expected to be 1.
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Overwrites every non-key column of the row whose Id matches the entity, returning the
        /// affected-row count so UpdateOrInsertAndDelete can tell whether the row existed.
        /// </summary>
        internal static int Update(OrderPaymentEvent orderPaymentEvent, IDbCommand command)
        {
            if (orderPaymentEvent == null) throw new ArgumentNullException(nameof(orderPaymentEvent));
            if (command == null) throw new ArgumentNullException(nameof(command));

            // Id appears only in the WHERE clause, so an update never changes a row's key; all
            // other columns are set, so fields left at defaults on the entity overwrite stored
            // values.
            command.CommandText = @"
UPDATE [OrderPaymentEvents] 
    SET [Date]=@Date, [Auth]=@Auth, [OrderId]=@OrderId, [Waiter]=@Waiter, [OrderNum]=@OrderNum, [TableNum]=@TableNum, [RestaurantSection]=@RestaurantSection, [OrderSum]=@OrderSum, [ReceiptsSum]=@ReceiptsSum, [OrderSumAfterDiscount]=@OrderSumAfterDiscount, [IsBanquet]=@IsBanquet, [OpenTime]=@OpenTime, [CloseTime]=@CloseTime, [PrechequeTime]=@PrechequeTime, [NumGuests]=@NumGuests, [ProblemOpName]=@ProblemOpName, [Storned]=@Storned, [SessionId]=@SessionId, [SessionNum]=@SessionNum, [Cashier]=@Cashier, [CashRegister]=@CashRegister, [FiscalChequeNumbersString]=@FiscalChequeNumbersString, [SumCash]=@SumCash, [SumCard]=@SumCard, [DiscountPercent]=@DiscountPercent, [DiscountString]=@DiscountString, [CustomerIdsString]=@CustomerIdsString, [DocumentPaymentType]=@DocumentPaymentType, [SumCredit]=@SumCredit, [SumPrepay]=@SumPrepay, [ChangeSum]=@ChangeSum, [WriteoffReason]=@WriteoffReason, [WriteoffUser]=@WriteoffUser, [Counteragent]=@Counteragent, [WriteoffRatio]=@WriteoffRatio, [WriteoffStore]=@WriteoffStore, [VersionCompatibility]=@VersionCompatibility, [IsDelivery]=@IsDelivery, [Divisions]=@Divisions, [GroupOrderInfoString]=@GroupOrderInfoString, [SourceOrderInfoString]=@SourceOrderInfoString, [VatInvoiceId]=@VatInvoiceId, [PriceCategoryData]=@PriceCategoryData, [OrderTypeId]=@OrderTypeId, [OriginName]=@OriginName, [IsDeleted]=@IsDeleted, [Comment]=@Comment, [ExternalNumber]=@ExternalNumber, [WaiterTeam]=@WaiterTeam, [CouponsData]=@CouponsData, [PublicDataString]=@PublicDataString 
WHERE [Id]=@Id";

            // Clears leftovers from an earlier Update or Insert in the loop in
            // UpdateOrInsertAndDelete, which reuses one command for every event.
            command.Parameters.Clear();

            // Id is bound first, but parameters are matched by name, so its position in the list
            // does not matter for the WHERE clause.
            command.AddParameter("Id", orderPaymentEvent.Id);
            command.AddParameter("Date", orderPaymentEvent.Date);
            command.AddParameter("Auth", orderPaymentEvent.AuthString ?? (object)DBNull.Value);
            command.AddParameter("OrderId", orderPaymentEvent.OrderId);
            command.AddParameter("Waiter", orderPaymentEvent.Waiter?.Id ?? (object)DBNull.Value);
            command.AddParameter("OrderNum", orderPaymentEvent.OrderNum);
            command.AddParameter("TableNum", orderPaymentEvent.TableNum ?? (object)DBNull.Value);
            command.AddParameter("RestaurantSection", orderPaymentEvent.RestaurantSection?.Id ?? (object)DBNull.Value);
            command.AddParameter("OrderSum", orderPaymentEvent.OrderSum);
            command.AddParameter("ReceiptsSum", orderPaymentEvent.ReceiptsSum);
            command.AddParameter("OrderSumAfterDiscount", orderPaymentEvent.OrderSumAfterDiscount);
            command.AddParameter("IsBanquet", orderPaymentEvent.IsBanquet);
            command.AddParameter("OpenTime", orderPaymentEvent.OpenTime);
            command.AddParameter("CloseTime", orderPaymentEvent.CloseTime ?? (object)DBNull.Value);
            command.AddParameter("PrechequeTime", orderPaymentEvent.PrechequeTime ?? (object)DBNull.Value);
            command.AddParameter("NumGuests", orderPaymentEvent.NumGuests);
            command.AddParameter("ProblemOpName", orderPaymentEvent.ProblemOpName ?? (object)DBNull.Value);
            command.AddParameter("Storned", orderPaymentEvent.Storned);
            command.AddParameter("SessionId", orderPaymentEvent.SessionId);
            command.AddParameter("SessionNum", orderPaymentEvent.SessionNum);
            command.AddParameter("Cashier", orderPaymentEvent.Cashier?.Id ?? (object)DBNull.Value);
            command.AddParameter("CashRegister", orderPaymentEvent.CashRegister?.Id ?? (object)DBNull.Value);
            command.AddParameter("FiscalChequeNumbersString", orderPaymentEvent.FiscalChequeNumbersString ?? (object)DBNull.Value);
            command.AddParameter("SumCash", orderPaymentEvent.SumCash);
            command.AddParameter("SumCard", orderPaymentEvent.SumCard);
            command.AddParameter("DiscountPercent", orderPaymentEvent.DiscountPercent);
            command.AddParameter("DiscountString", orderPaymentEvent.DiscountString ?? (object)DBNull.Value);
            command.AddParameter("CustomerIdsString", orderPaymentEvent.CustomerIdsString ?? (object)DBNull.Value);
            command.AddParameter("DocumentPaymentType", orderPaymentEvent.DocumentPaymentType?.Id ?? (object)DBNull.Value);
            command.AddParameter("SumCredit", orderPaymentEvent.SumCredit);
            command.AddParameter("SumPrepay", orderPaymentEvent.SumPrepay);
            command.AddParameter("ChangeSum", orderPaymentEvent.ChangeSum);
            command.AddParameter("WriteoffReason", orderPaymentEvent.WriteoffReason ?? (object)DBNull.Value);
            command.AddParameter("WriteoffUser", orderPaymentEvent.WriteoffUser?.Id ?? (object)DBNull.Value);
            command.AddParameter("Counteragent", orderPaymentEvent.Counteragent?.Id ?? (object)DBNull.Value);
            command.AddParameter("WriteoffRatio", orderPaymentEvent.WriteoffRatio);
            command.AddParameter("WriteoffStore", orderPaymentEvent.WriteoffStore?.Id ?? (object)DBNull.Value);
            command.AddParameter("VersionCompatibility", (int)orderPaymentEvent.VersionCompatibility);
            command.AddParameter("IsDelivery", orderPaymentEvent.IsDelivery);
            command.AddParameter("Divisions", orderPaymentEvent.Divisions);
            command.AddParameter("GroupOrderInfoString", orderPaymentEvent.GroupOrderInfoString ?? (object)DBNull.Value);
            command.AddParameter("SourceOrderInfoString", orderPaymentEvent.SourceOrderInfoString ?? (object)DBNull.Value);
            command.AddParameter("VatInvoiceId", orderPaymentEvent.VatInvoiceId ?? (object)DBNull.Value);
            command.AddParameter("PriceCategoryData", orderPaymentEvent.PriceCategoryData ?? (object)DBNull.Value);
            command.AddParameter("OrderTypeId", orderPaymentEvent.OrderTypeId ?? (object)DBNull.Value);
            command.AddParameter("OriginName", orderPaymentEvent.OriginName ?? (object)DBNull.Value);
            command.AddParameter("IsDeleted", orderPaymentEvent.IsDeleted);
            command.AddParameter("Comment", orderPaymentEvent.Comment ?? (object)DBNull.Value);
            command.AddParameter("ExternalNumber", orderPaymentEvent.ExternalNumber ?? (object)DBNull.Value);
            command.AddParameter("WaiterTeam", orderPaymentEvent.WaiterTeam?.Id ?? (object)DBNull.Value);
            command.AddParameter("CouponsData", orderPaymentEvent.CouponsData ?? (object)DBNull.Value);
            command.AddParameter("PublicDataString", orderPaymentEvent.PublicDataString ?? (object)DBNull.Value);

            // Yields 0 when no row has this Id, the signal that makes UpdateOrInsertAndDelete fall
            // back to Insert.
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Single-event form of the upsert; the transaction argument is passed through unchanged
        /// and is checked for null further down.
        /// </summary>
        internal static void UpdateOrInsert(OrderPaymentEvent orderPaymentEvent, IDbTransaction transaction)
        {
            if (orderPaymentEvent == null) throw new ArgumentNullException(nameof(orderPaymentEvent));

            // Wraps the event in a one-element array so the collection path handles it, with
            // nothing to delete.
            UpdateOrInsert(new[] { orderPaymentEvent }, transaction);
        }

        /// <summary>
        /// Upserts a batch without deleting anything; null checks happen in the method it calls.
        /// </summary>
        internal static void UpdateOrInsert(IReadOnlyCollection<OrderPaymentEvent> orderPaymentEvents, IDbTransaction transaction)
        {
            // An empty Id list makes the delete loop a no-op, so only the update-or-insert pass
            // runs.
            UpdateOrInsertAndDelete(orderPaymentEvents, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Brings the table in line with the given changes inside the caller's transaction;
        /// committing or rolling back is left to the caller. The optional onUpdate callback fires
        /// only for events that already existed and were updated, never for inserted ones.
        /// </summary>
        internal static void UpdateOrInsertAndDelete(IReadOnlyCollection<OrderPaymentEvent> orderPaymentEvents, IReadOnlyCollection<Guid> idsToDelete,
            IDbTransaction transaction, Action<OrderPaymentEvent> onUpdate = null)
        {
            if (orderPaymentEvents == null) throw new ArgumentNullException(nameof(orderPaymentEvents));
            if (idsToDelete == null) throw new ArgumentNullException(nameof(idsToDelete));
            // The transaction is required because its Connection is the only source of a
            // connection here.
            if (transaction == null) throw new ArgumentNullException(nameof(transaction));

            // One command is created for the whole batch and reused for every update, insert and
            // delete, which is why each of those steps rewrites the text and clears the parameters
            // itself.
            using (var command = transaction.Connection.CreateCommand())
            {
                // Attached once; Update, Insert and the delete statement leave Transaction
                // untouched, so every statement in the batch runs in this transaction.
                command.Transaction = transaction;

                foreach (var orderPaymentEvent in orderPaymentEvents)
                {
                    // Tries the update first. For example, with events A already stored and B new,
                    // Update(A) returns 1 and onUpdate sees A, while Update(B) returns 0 and B is
                    // inserted. A result other than 1 falls through to the insert branch.
                    if (Update(orderPaymentEvent, command) != 1)
                    {
                        // Runs on the same command the failed update used; Insert replaces the
                        // text and clears the update's parameters before binding its own.
                        Insert(orderPaymentEvent, command);
                    }
                    else
                    {
                        // Invoked after the row has been written but before the delete pass runs;
                        // null-conditional so omitting the callback is allowed.
                        onUpdate?.Invoke(orderPaymentEvent);
                    }
                }

                // Deletes run after all upserts, so an Id that is both in the event list and in
                // idsToDelete ends up removed.
                foreach (var id in idsToDelete)
                {
                    // Set inside the loop because the command's text may still hold the last
                    // UPDATE or INSERT statement from the first pass.
                    command.CommandText = $@"DELETE FROM [{TableName}] WHERE [Id]=@Id";
                    // Removes the full parameter set left by the last Update or Insert, or the Id
                    // from the previous delete, before binding the new Id.
                    command.Parameters.Clear();
                    command.AddParameter("Id", id);
                    // The row count is not inspected here; the outcome for an Id with no matching
                    // row depends on ExecuteNonQueryChecked.
                    command.ExecuteNonQueryChecked();
                }
            }
        }
    }
}
