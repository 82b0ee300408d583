/*
 * Maps customers between the Customers table and the CustomerBuilder and Customer types with plain
 * ADO.NET commands. Column positions are resolved by name once, from the first reader handed to
 * EnsureColumnIndices, cached in a static field and then used by Read for every row. Read fails
 * through ColumnIndices until that call has happened, which is why ReadAll makes it before its
 * loop. Insert and TryUpdate each load the caller's command with one SQL statement and a full
 * parameter set, sending null references and empty nullables as DBNull and related entities as
 * their Id. TryUpdate writes only when the customer's revision is newer than the given timestamp
 * pair, and it increments the caller's local revision counter before writing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data.Entities.Common;
using Brarovo.CashServer.EntityBuilders.Common;
using Brarovo.CashServer.Services.Conversions;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    /// <summary>
    /// Чтение и запись <see cref="Customer"/> в базе данных
    /// </summary>
    internal static class CustomerHelpers
    {
        #region Public constants
        /// <summary>
        /// Название таблицы в базе данных
        /// </summary>
        public const string TableName = "Customers";

        /// <summary>
        /// Имя индекса первичного ключа
        /// </summary>
        public const string PkIndexName = "PK_Customers";
        #endregion

        #region Индексы колонок
        /// <summary>
        /// Shared by every caller of this class and set once by EnsureColumnIndices; null means
        /// Read cannot be used yet.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Holds the ordinal of each Customers column, looked up by name, so Read can use
        /// positional getters instead of a name lookup per column per row.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            /// <summary>
            /// Each field is the zero-based position of the same-named column in the reader the
            /// container was built from.
            /// </summary>
            public readonly int Id;
            public readonly int LocalRevision;
            public readonly int Timestamp;
            public readonly int TimestampId;
            public readonly int IsDeleted;
            public readonly int IsKnownToRms;
            public readonly int Name;
            public readonly int Surname;
            public readonly int Nick;
            public readonly int Comment;
            public readonly int CardNumber;
            public readonly int LinkedCounteragent;
            public readonly int BraratroBizId;
            public readonly int InBlackList;
            public readonly int BlackListReason;
            public readonly int DateCreated;
            public readonly int MarketingSource;
            public readonly int LastOrderDate;
            public readonly int BirthDate;
            public readonly int Gender;
            public readonly int ReceivesOrderStatusNotifications;
            public readonly int ReceivesLoyaltySystemNotifications;
            public readonly int ReceivesPromotionalNotifications;
            public readonly int PersonalDataConsent;
            public readonly int ConsentDateFrom;
            public readonly int ConsentDateTo;
            public readonly int ProcessingDateFrom;
            public readonly int ProcessingDateTo;
            public readonly int PersonalDataStatus;

            /// <summary>
            /// IDataRecord.GetOrdinal throws IndexOutOfRangeException for a name the result set
            /// lacks, so a reader missing any of these 29 columns cannot produce a container.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                Id = record.GetOrdinal("Id");
                LocalRevision = record.GetOrdinal("LocalRevision");
                Timestamp = record.GetOrdinal("Timestamp");
                TimestampId = record.GetOrdinal("TimestampId");
                IsDeleted = record.GetOrdinal("IsDeleted");
                IsKnownToRms = record.GetOrdinal("IsKnownToRms");
                Name = record.GetOrdinal("Name");
                Surname = record.GetOrdinal("Surname");
                Nick = record.GetOrdinal("Nick");
                Comment = record.GetOrdinal("Comment");
                CardNumber = record.GetOrdinal("CardNumber");
                LinkedCounteragent = record.GetOrdinal("LinkedCounteragent");
                BraratroBizId = record.GetOrdinal("BraratroBizId");
                InBlackList = record.GetOrdinal("InBlackList");
                BlackListReason = record.GetOrdinal("BlackListReason");
                DateCreated = record.GetOrdinal("DateCreated");
                // The database column is MarketingSourceId, holding the source's Id, while the
                // field keeps the entity name used by the builder.
                MarketingSource = record.GetOrdinal("MarketingSourceId");
                LastOrderDate = record.GetOrdinal("LastOrderDate");
                BirthDate = record.GetOrdinal("BirthDate");
                Gender = record.GetOrdinal("Gender");
                ReceivesOrderStatusNotifications = record.GetOrdinal("ReceivesOrderStatusNotifications");
                ReceivesLoyaltySystemNotifications = record.GetOrdinal("ReceivesLoyaltySystemNotifications");
                ReceivesPromotionalNotifications = record.GetOrdinal("ReceivesPromotionalNotifications");
                PersonalDataConsent = record.GetOrdinal("PersonalDataConsent");
                ConsentDateFrom = record.GetOrdinal("ConsentDateFrom");
                ConsentDateTo = record.GetOrdinal("ConsentDateTo");
                ProcessingDateFrom = record.GetOrdinal("ProcessingDateFrom");
                ProcessingDateTo = record.GetOrdinal("ProcessingDateTo");
                PersonalDataStatus = record.GetOrdinal("PersonalDataStatus");
            }
        }

        /// <summary>
        /// Returns the cached ordinals and throws InvalidOperationException if EnsureColumnIndices
        /// has not run yet, rather than returning null.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for Customer haven't been initialized yet.");
                }
                return columnIndices;
            }
        }

        /// <summary>
        /// Builds the ordinal cache from the given record on the first call only. Every reader
        /// passed to Read afterwards must put the columns in the same positions as this first one,
        /// because the positions are never looked up again.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            // Once the cache exists, later records are ignored, even if their column order
            // differs.
            if (columnIndices != null)
            {
                return;
            }

            // Only the column metadata of the record is used, so this works before the reader has
            // been advanced to its first row.
            columnIndices = new ColumnIndicesContainer(record);
        }
        #endregion

        #region Чтение из БД
        /// <summary>
        /// Copies the current row of the record into a new CustomerBuilder keyed by the row's Id.
        /// The record must already be positioned on a row, and EnsureColumnIndices must have run,
        /// or ColumnIndices throws. Nullable columns map DBNull to null, and the two foreign-key
        /// columns are turned back into entity references.
        /// </summary>
        public static CustomerBuilder Read(IDataRecord record, IDeserializationContext deserializationContext)
        {
            if (record == null)
            {
                throw new ArgumentNullException("record");
            }

            if (deserializationContext == null)
            {
                throw new ArgumentNullException("deserializationContext");
            }

            // Id, LocalRevision, Timestamp, TimestampId, the flags, BraratroBizId, Gender and
            // PersonalDataStatus are read without an IsDBNull check, so a NULL in any of them
            // throws instead of producing a default.
            var builder = new CustomerBuilder(record.GetGuid(ColumnIndices.Id));
            // Each getter reads the column by its cached position, so it relies on the database
            // type matching the getter, for example an int column for GetInt32.
            builder.LocalRevision = record.GetInt32(ColumnIndices.LocalRevision);
            builder.Timestamp = record.GetInt64(ColumnIndices.Timestamp);
            builder.TimestampId = record.GetGuid(ColumnIndices.TimestampId);
            builder.IsDeleted = record.GetBoolean(ColumnIndices.IsDeleted);
            builder.IsKnownToRms = record.GetBoolean(ColumnIndices.IsKnownToRms);
            // Text columns that hold NULL become a null string, never an empty string.
            builder.Name = record.IsDBNull(ColumnIndices.Name) ? null : record.GetString(ColumnIndices.Name);
            builder.Surname = record.IsDBNull(ColumnIndices.Surname) ? null : record.GetString(ColumnIndices.Surname);
            builder.Nick = record.IsDBNull(ColumnIndices.Nick) ? null : record.GetString(ColumnIndices.Nick);
            builder.Comment = record.IsDBNull(ColumnIndices.Comment) ? null : record.GetString(ColumnIndices.Comment);
            builder.CardNumber = record.IsDBNull(ColumnIndices.CardNumber) ? null : record.GetString(ColumnIndices.CardNumber);
            // A NULL link gives a null reference; otherwise the stored Guid is turned into an
            // IUser by the mapping schema, using the caller's deserialization context.
            builder.LinkedCounteragent = record.IsDBNull(ColumnIndices.LinkedCounteragent)
                ? null
                : CashServerMappingSchema.Instance.ConvertChangeType<IUser>(
                    record.GetGuid(ColumnIndices.LinkedCounteragent),
                    deserializationContext);
            // BraratroBizId is a non-nullable Guid here, unlike LinkedCounteragent and
            // MarketingSourceId, which are Guids that may be NULL.
            builder.BraratroBizId = record.GetGuid(ColumnIndices.BraratroBizId);
            builder.InBlackList = record.GetBoolean(ColumnIndices.InBlackList);
            builder.BlackListReason = record.IsDBNull(ColumnIndices.BlackListReason) ? null : record.GetString(ColumnIndices.BlackListReason);
            builder.DateCreated = record.IsDBNull(ColumnIndices.DateCreated) ? null : record.GetDateTime(ColumnIndices.DateCreated);
            // Same pattern as LinkedCounteragent: a NULL MarketingSourceId gives null, and any
            // other value is converted to an IMarketingSource through the mapping schema.
            builder.MarketingSource = record.IsDBNull(ColumnIndices.MarketingSource)
                ? null
                : CashServerMappingSchema.Instance.ConvertChangeType<IMarketingSource>(
                    record.GetGuid(ColumnIndices.MarketingSource),
                    deserializationContext);
            builder.LastOrderDate = record.IsDBNull(ColumnIndices.LastOrderDate) ? null : record.GetDateTime(ColumnIndices.LastOrderDate);
            builder.BirthDate = record.IsDBNull(ColumnIndices.BirthDate) ? null : record.GetDateTime(ColumnIndices.BirthDate);
            // The stored int is cast straight to the enum; C# does not check the range, so a
            // stored 5 becomes (Gender)5 even if no member has that value.
            builder.Gender = (Gender)record.GetInt32(ColumnIndices.Gender);
            builder.ReceivesOrderStatusNotifications = record.GetBoolean(ColumnIndices.ReceivesOrderStatusNotifications);
            builder.ReceivesLoyaltySystemNotifications = record.GetBoolean(ColumnIndices.ReceivesLoyaltySystemNotifications);
            builder.ReceivesPromotionalNotifications = record.GetBoolean(ColumnIndices.ReceivesPromotionalNotifications);
            // PersonalDataConsent is a three-state value: NULL stays null, and any other value is
            // read as true or false.
            builder.PersonalDataConsent = record.IsDBNull(ColumnIndices.PersonalDataConsent) ? null : record.GetBoolean(ColumnIndices.PersonalDataConsent);
            builder.ConsentDateFrom = record.IsDBNull(ColumnIndices.ConsentDateFrom) ? null : record.GetDateTime(ColumnIndices.ConsentDateFrom);
            builder.ConsentDateTo = record.IsDBNull(ColumnIndices.ConsentDateTo) ? null : record.GetDateTime(ColumnIndices.ConsentDateTo);
            builder.ProcessingDateFrom = record.IsDBNull(ColumnIndices.ProcessingDateFrom) ? null : record.GetDateTime(ColumnIndices.ProcessingDateFrom);
            builder.ProcessingDateTo = record.IsDBNull(ColumnIndices.ProcessingDateTo) ? null : record.GetDateTime(ColumnIndices.ProcessingDateTo);
            // Stored as an int like Gender and cast the same way, with no range check.
            builder.PersonalDataStatus = (PersonalDataStatus)record.GetInt32(ColumnIndices.PersonalDataStatus);
            return builder;
        }

        /// <summary>
        /// Creates a command on the connection, uses it for one full read, and disposes it when
        /// done. The connection must already be open for the reader to execute.
        /// </summary>
        public static IReadOnlyList<CustomerBuilder> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            if (deserializationContext == null)
            {
                throw new ArgumentNullException("deserializationContext");
            }

            // The using block disposes the command even if reading throws. The list has been fully
            // filled before this method returns it.
            using (var command = connection.CreateCommand())
            {
                return ReadAll(command, deserializationContext);
            }
        }

        /// <summary>
        /// Replaces the command's text and transaction with its own SELECT, runs it, and returns
        /// one builder per row in the order the reader yields them. No rows give an empty list.
        /// </summary>
        public static IReadOnlyList<CustomerBuilder> ReadAll(
            IDbCommand command,
            IDeserializationContext deserializationContext)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (deserializationContext == null)
            {
                throw new ArgumentNullException("deserializationContext");
            }

            // Clears any transaction the command was carrying, so the SELECT runs outside it.
            command.Transaction = null;
            // The table name is written inline here and in the other SQL of this class, so
            // changing TableName alone does not change these queries.
            command.CommandText = "SELECT * FROM [Customers]";

            // No filter is applied, so rows with IsDeleted set are returned as well.
            var res = new List<CustomerBuilder>();
            using (var reader = command.ExecuteReader())
            {
                // The first reader ever passed here fixes the ordinal cache for the whole process;
                // later calls reuse it.
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    // Read is called once per row after reader.Read() returns true, so the record
                    // is always positioned on a row.
                    res.Add(Read(reader, deserializationContext));
                }
            }

            return res;
        }
        #endregion

        #region Вставка в БД
        /// <summary>
        /// Writes one new Customers row from every field of the entity, using the caller's command,
        /// and returns the value of ExecuteNonQueryChecked. LocalRevision, Timestamp and
        /// TimestampId are written as the entity holds them; unlike TryUpdate, this method changes
        /// no revision.
        /// </summary>
        public static int Insert(Customer customer, IDbCommand command)
        {
            if (customer == null)
            {
                throw new ArgumentNullException("customer");
            }

            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // The column list, the VALUES list and the AddParameter calls below must stay in step
            // by name. The foreign key column is MarketingSourceId, not MarketingSource.
            command.CommandText = @"INSERT INTO [Customers] (
    [Id],
    [LocalRevision],
    [Timestamp],
    [TimestampId],
    [IsDeleted],
    [IsKnownToRms],
    [Name],
    [Surname],
    [Nick],
    [Comment],
    [CardNumber],
    [LinkedCounteragent],
    [BraratroBizId],
    [InBlackList],
    [BlackListReason],
    [DateCreated],
    [MarketingSourceId],
    [LastOrderDate],
    [BirthDate],
    [Gender],
    [ReceivesOrderStatusNotifications],
    [ReceivesLoyaltySystemNotifications],
    [ReceivesPromotionalNotifications],
    [PersonalDataConsent],
    [ConsentDateFrom],
    [ConsentDateTo],
    [ProcessingDateFrom],
    [ProcessingDateTo],
    [PersonalDataStatus]
) VALUES (
    @Id,
    @LocalRevision,
    @Timestamp,
    @TimestampId,
    @IsDeleted,
    @IsKnownToRms,
    @Name,
    @Surname,
    @Nick,
    @Comment,
    @CardNumber,
    @LinkedCounteragent,
    @BraratroBizId,
    @InBlackList,
    @BlackListReason,
    @DateCreated,
    @MarketingSourceId,
    @LastOrderDate,
    @BirthDate,
    @Gender,
    @ReceivesOrderStatusNotifications,
    @ReceivesLoyaltySystemNotifications,
    @ReceivesPromotionalNotifications,
    @PersonalDataConsent,
    @ConsentDateFrom,
    @ConsentDateTo,
    @ProcessingDateFrom,
    @ProcessingDateTo,
    @PersonalDataStatus
)";
            // The command may be reused, so earlier parameters are removed first; otherwise a
            // parameter with the same name could already be present.
            command.Parameters.Clear();
            // Value-type fields are always passed directly. Reference and nullable fields are
            // switched to DBNull.Value when empty, because a bare null would not be sent as a SQL
            // NULL.
            command.AddParameter("Id", customer.Id);
            command.AddParameter("LocalRevision", customer.LocalRevision);
            command.AddParameter("Timestamp", customer.Timestamp);
            command.AddParameter("TimestampId", customer.TimestampId);
            command.AddParameter("IsDeleted", customer.IsDeleted);
            command.AddParameter("IsKnownToRms", customer.IsKnownToRms);
            if (customer.Name != null)
            {
                command.AddParameter("Name", customer.Name);
            }
            else
            {
                command.AddParameter("Name", DBNull.Value);
            }
            if (customer.Surname != null)
            {
                command.AddParameter("Surname", customer.Surname);
            }
            else
            {
                command.AddParameter("Surname", DBNull.Value);
            }
            if (customer.Nick != null)
            {
                command.AddParameter("Nick", customer.Nick);
            }
            else
            {
                command.AddParameter("Nick", DBNull.Value);
            }
            if (customer.Comment != null)
            {
                command.AddParameter("Comment", customer.Comment);
            }
            else
            {
                command.AddParameter("Comment", DBNull.Value);
            }
            if (customer.CardNumber != null)
            {
                command.AddParameter("CardNumber", customer.CardNumber);
            }
            else
            {
                command.AddParameter("CardNumber", DBNull.Value);
            }
            // Only the related entity's Id is stored; Read turns it back into an IUser through the
            // mapping schema.
            if (customer.LinkedCounteragent != null)
            {
                command.AddParameter("LinkedCounteragent", customer.LinkedCounteragent.Id);
            }
            else
            {
                command.AddParameter("LinkedCounteragent", DBNull.Value);
            }
            command.AddParameter("BraratroBizId", customer.BraratroBizId);
            command.AddParameter("InBlackList", customer.InBlackList);
            if (customer.BlackListReason != null)
            {
                command.AddParameter("BlackListReason", customer.BlackListReason);
            }
            else
            {
                command.AddParameter("BlackListReason", DBNull.Value);
            }
            if (customer.DateCreated.HasValue)
            {
                command.AddParameter("DateCreated", customer.DateCreated.Value);
            }
            else
            {
                command.AddParameter("DateCreated", DBNull.Value);
            }
            // The parameter name matches @MarketingSourceId in the SQL, and the value is the
            // source's Id, mirroring how Read resolves it.
            if (customer.MarketingSource != null)
            {
                command.AddParameter("MarketingSourceId", customer.MarketingSource.Id);
            }
            else
            {
                command.AddParameter("MarketingSourceId", DBNull.Value);
            }
            if (customer.LastOrderDate.HasValue)
            {
                command.AddParameter("LastOrderDate", customer.LastOrderDate.Value);
            }
            else
            {
                command.AddParameter("LastOrderDate", DBNull.Value);
            }
            if (customer.BirthDate.HasValue)
            {
                command.AddParameter("BirthDate", customer.BirthDate.Value);
            }
            else
            {
                command.AddParameter("BirthDate", DBNull.Value);
            }
            // Enums are stored as their underlying int, matching the GetInt32 and cast in Read.
            command.AddParameter("Gender", (Int32)customer.Gender);
            command.AddParameter("ReceivesOrderStatusNotifications", customer.ReceivesOrderStatusNotifications);
            command.AddParameter("ReceivesLoyaltySystemNotifications", customer.ReceivesLoyaltySystemNotifications);
            command.AddParameter("ReceivesPromotionalNotifications", customer.ReceivesPromotionalNotifications);
            if (customer.PersonalDataConsent.HasValue)
            {
                command.AddParameter("PersonalDataConsent", customer.PersonalDataConsent.Value);
            }
            else
            {
                command.AddParameter("PersonalDataConsent", DBNull.Value);
            }
            if (customer.ConsentDateFrom.HasValue)
            {
                command.AddParameter("ConsentDateFrom", customer.ConsentDateFrom.Value);
            }
            else
            {
                command.AddParameter("ConsentDateFrom", DBNull.Value);
            }
            if (customer.ConsentDateTo.HasValue)
            {
                command.AddParameter("ConsentDateTo", customer.ConsentDateTo.Value);
            }
            else
            {
                command.AddParameter("ConsentDateTo", DBNull.Value);
            }
            if (customer.ProcessingDateFrom.HasValue)
            {
                command.AddParameter("ProcessingDateFrom", customer.ProcessingDateFrom.Value);
            }
            else
            {
                command.AddParameter("ProcessingDateFrom", DBNull.Value);
            }
            if (customer.ProcessingDateTo.HasValue)
            {
                command.AddParameter("ProcessingDateTo", customer.ProcessingDateTo.Value);
            }
            else
            {
                command.AddParameter("ProcessingDateTo", DBNull.Value);
            }
            command.AddParameter("PersonalDataStatus", (Int32)customer.PersonalDataStatus);
            // The value of ExecuteNonQueryChecked is passed straight back to the caller.
            return command.ExecuteNonQueryChecked();
        }
        #endregion

        #region Обновление в БД
        /// <summary>
        /// Writes the entity over its existing row only if the customer's revision is newer than
        /// the pair (timestamp, timestampId). Returns false and leaves localRevision, the entity
        /// and the command untouched otherwise. On a write, the caller's counter is incremented and
        /// stored in the entity before the parameters are built.
        /// </summary>
        public static bool TryUpdate(Customer customer, IDbCommand command, long timestamp, Guid timestampId, ref int localRevision)
        {
            if (customer == null)
            {
                throw new ArgumentNullException("customer");
            }

            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // CompareTo at or below zero means the customer's revision is not newer than the given
            // pair, so equal revisions are skipped too.
            if (customer.CommonRevision.CompareTo(new CommonEntityRevision(timestamp, timestampId)) <= 0)
            {
                return false;
            }

            // Pre-increment: a counter of 7 becomes 8, and 8 is handed to the entity. The counter
            // is changed through ref, so the caller sees 8 as well. This must come before the
            // parameters are built, because @LocalRevision is read from the entity below.
            customer.UpdateLocalRevision(++localRevision);

            // Every column except Id is overwritten, so fields left null or empty in the entity
            // become NULL in the row. Id only selects the row.
            command.CommandText = @"UPDATE [Customers] SET
    [LocalRevision] = @LocalRevision,
    [Timestamp] = @Timestamp,
    [TimestampId] = @TimestampId,
    [IsDeleted] = @IsDeleted,
    [IsKnownToRms] = @IsKnownToRms,
    [Name] = @Name,
    [Surname] = @Surname,
    [Nick] = @Nick,
    [Comment] = @Comment,
    [CardNumber] = @CardNumber,
    [LinkedCounteragent] = @LinkedCounteragent,
    [BraratroBizId] = @BraratroBizId,
    [InBlackList] = @InBlackList,
    [BlackListReason] = @BlackListReason,
    [DateCreated] = @DateCreated,
    [MarketingSourceId] = @MarketingSourceId,
    [LastOrderDate] = @LastOrderDate,
    [BirthDate] = @BirthDate,
    [Gender] = @Gender,
    [ReceivesOrderStatusNotifications] = @ReceivesOrderStatusNotifications,
    [ReceivesLoyaltySystemNotifications] = @ReceivesLoyaltySystemNotifications,
    [ReceivesPromotionalNotifications] = @ReceivesPromotionalNotifications,
    [PersonalDataConsent] = @PersonalDataConsent,
    [ConsentDateFrom] = @ConsentDateFrom,
    [ConsentDateTo] = @ConsentDateTo,
    [ProcessingDateFrom] = @ProcessingDateFrom,
    [ProcessingDateTo] = @ProcessingDateTo,
    [PersonalDataStatus] = @PersonalDataStatus
WHERE [Id] = @Id";

            // As in Insert, parameters are cleared first so a reused command carries only the set
            // built below.
            command.Parameters.Clear();
            // Id feeds only the WHERE clause; if no row has this Id, the statement matches
            // nothing.
            command.AddParameter("Id", customer.Id);
            // This reads the value just set by UpdateLocalRevision.
            command.AddParameter("LocalRevision", customer.LocalRevision);
            command.AddParameter("Timestamp", customer.Timestamp);
            command.AddParameter("TimestampId", customer.TimestampId);
            command.AddParameter("IsDeleted", customer.IsDeleted);
            command.AddParameter("IsKnownToRms", customer.IsKnownToRms);
            if (customer.Name != null)
            {
                command.AddParameter("Name", customer.Name);
            }
            else
            {
                command.AddParameter("Name", DBNull.Value);
            }
            if (customer.Surname != null)
            {
                command.AddParameter("Surname", customer.Surname);
            }
            else
            {
                command.AddParameter("Surname", DBNull.Value);
            }
            if (customer.Nick != null)
            {
                command.AddParameter("Nick", customer.Nick);
            }
            else
            {
                command.AddParameter("Nick", DBNull.Value);
            }
            if (customer.Comment != null)
            {
                command.AddParameter("Comment", customer.Comment);
            }
            else
            {
                command.AddParameter("Comment", DBNull.Value);
            }
            if (customer.CardNumber != null)
            {
                command.AddParameter("CardNumber", customer.CardNumber);
            }
            else
            {
                command.AddParameter("CardNumber", DBNull.Value);
            }
            // As in Insert, the linked entity is written as its Id, or as DBNull when there is
            // none.
            if (customer.LinkedCounteragent != null)
            {
                command.AddParameter("LinkedCounteragent", customer.LinkedCounteragent.Id);
            }
            else
            {
                command.AddParameter("LinkedCounteragent", DBNull.Value);
            }
            command.AddParameter("BraratroBizId", customer.BraratroBizId);
            command.AddParameter("InBlackList", customer.InBlackList);
            if (customer.BlackListReason != null)
            {
                command.AddParameter("BlackListReason", customer.BlackListReason);
            }
            else
            {
                command.AddParameter("BlackListReason", DBNull.Value);
            }
            if (customer.DateCreated.HasValue)
            {
                command.AddParameter("DateCreated", customer.DateCreated.Value);
            }
            else
            {
                command.AddParameter("DateCreated", DBNull.Value);
            }
            if (customer.MarketingSource != null)
            {
                command.AddParameter("MarketingSourceId", customer.MarketingSource.Id);
            }
            else
            {
                command.AddParameter("MarketingSourceId", DBNull.Value);
            }
            if (customer.LastOrderDate.HasValue)
            {
                command.AddParameter("LastOrderDate", customer.LastOrderDate.Value);
            }
            else
            {
                command.AddParameter("LastOrderDate", DBNull.Value);
            }
            if (customer.BirthDate.HasValue)
            {
                command.AddParameter("BirthDate", customer.BirthDate.Value);
            }
            else
            {
                command.AddParameter("BirthDate", DBNull.Value);
            }
            command.AddParameter("Gender", (Int32)customer.Gender);
            command.AddParameter("ReceivesOrderStatusNotifications", customer.ReceivesOrderStatusNotifications);
            command.AddParameter("ReceivesLoyaltySystemNotifications", customer.ReceivesLoyaltySystemNotifications);
            command.AddParameter("ReceivesPromotionalNotifications", customer.ReceivesPromotionalNotifications);
            if (customer.PersonalDataConsent.HasValue)
            {
                command.AddParameter("PersonalDataConsent", customer.PersonalDataConsent.Value);
            }
            else
            {
                command.AddParameter("PersonalDataConsent", DBNull.Value);
            }
            if (customer.ConsentDateFrom.HasValue)
            {
                command.AddParameter("ConsentDateFrom", customer.ConsentDateFrom.Value);
            }
            else
            {
                command.AddParameter("ConsentDateFrom", DBNull.Value);
            }
            if (customer.ConsentDateTo.HasValue)
            {
                command.AddParameter("ConsentDateTo", customer.ConsentDateTo.Value);
            }
            else
            {
                command.AddParameter("ConsentDateTo", DBNull.Value);
            }
            if (customer.ProcessingDateFrom.HasValue)
            {
                command.AddParameter("ProcessingDateFrom", customer.ProcessingDateFrom.Value);
            }
            else
            {
                command.AddParameter("ProcessingDateFrom", DBNull.Value);
            }
            if (customer.ProcessingDateTo.HasValue)
            {
                command.AddParameter("ProcessingDateTo", customer.ProcessingDateTo.Value);
            }
            else
            {
                command.AddParameter("ProcessingDateTo", DBNull.Value);
            }
            // Same int conversion as in Insert, so Read's cast gives back the same enum value.
            command.AddParameter("PersonalDataStatus", (Int32)customer.PersonalDataStatus);
            // The row count from ExecuteNonQueryChecked is discarded here, unlike in Insert.
            command.ExecuteNonQueryChecked();
            // true means the statement ran, and the revision counter has already been advanced by
            // this point.
            return true;
        }
        #endregion
    }
}
