/*
 * Converts rows of the Customers table into CustomerBuilder objects and writes Customer objects
 * back to that table using plain ADO.NET commands. Column ordinals are looked up by name once,
 * from the first reader passed to EnsureColumnIndices, and stored in a static field that every
 * later Read call uses; Read throws until that field is filled. ReadAll runs a SELECT over the
 * whole table, fills the ordinal cache before reading rows, then builds one builder per row.
 * Insert and TryUpdate each prepare a reusable DbCommand. If the command already holds their own
 * SQL text and parameters, they overwrite the parameter values in place; otherwise they set the
 * text and add every parameter. TryUpdate first requires the customer's revision to be newer than
 * a given timestamp pair, and it advances a local revision counter owned by the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using Brarovo.CashServer.Data.Entities.Common;
using Brarovo.CashServer.EntityBuilders.Common;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
  internal static class CustomerHelpers
  {
    /// <summary>
    /// This name is placed in square brackets inside every SQL string built here, so renaming it
    /// changes the SELECT, INSERT and UPDATE texts together.
    /// </summary>
    internal const string TableName = "Customers";
    internal const string PkIndexName = "PK_Customers";

    /// <summary>
    /// The cache is static, so the ordinals taken from the first reader are reused for every later
    /// record in the process. Every reader passed to Read must therefore return these columns at
    /// the same positions.
    /// </summary>
    private static ColumnIndicesContainer? columnIndices;
    /// <summary>
    /// Reading this property before EnsureColumnIndices has run throws InvalidOperationException
    /// instead of returning bad ordinals.
    /// </summary>
    private static ColumnIndicesContainer ColumnIndices =>
      columnIndices ?? throw new InvalidOperationException("Column indices for Customer haven't been initialized yet.");

    /// <summary>
    /// Holds one ordinal per mapped column, 29 in all, so the per-row reads in Read index by
    /// position instead of looking up each name again.
    /// </summary>
    internal sealed class ColumnIndicesContainer
    {
      internal readonly int Id;
      internal readonly int LocalRevision;
      internal readonly int Timestamp;
      internal readonly int TimestampId;
      internal readonly int IsDeleted;
      internal readonly int IsKnownToRms;
      internal readonly int Name;
      internal readonly int Surname;
      internal readonly int Nick;
      internal readonly int Comment;
      internal readonly int CardNumber;
      internal readonly int LinkedCounteragent;
      internal readonly int BraratroBizId;
      internal readonly int InBlackList;
      internal readonly int BlackListReason;
      internal readonly int DateCreated;
      internal readonly int MarketingSource;
      internal readonly int LastOrderDate;
      internal readonly int BirthDate;
      internal readonly int Gender;
      internal readonly int ReceivesOrderStatusNotifications;
      internal readonly int ReceivesLoyaltySystemNotifications;
      internal readonly int ReceivesPromotionalNotifications;
      internal readonly int PersonalDataConsent;
      internal readonly int ConsentDateFrom;
      internal readonly int ConsentDateTo;
      internal readonly int ProcessingDateFrom;
      internal readonly int ProcessingDateTo;
      internal readonly int PersonalDataStatus;

      /// <summary>
      /// GetOrdinal fails when a name is absent, so the record must contain every one of these
      /// columns, even if some values are NULL.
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
        // This field's name differs from its column: the column is MarketingSourceId. The INSERT
        // and UPDATE parameters also use MarketingSourceId.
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
    /// Only the first call builds the container. Later calls keep it unchanged, even when they pass
    /// a record with a different column layout.
    /// </summary>
    internal static void EnsureColumnIndices(IDataRecord record)
    {
      if (columnIndices == null)
      {
        columnIndices = new ColumnIndicesContainer(record);
      }
    }

    /// <summary>
    /// Maps the row the record is currently positioned on and does not advance the reader.
    /// EnsureColumnIndices must have run beforehand, otherwise the ColumnIndices access throws.
    /// </summary>
    internal static CustomerBuilder Read(IDataRecord record, IDeserializationContext deserializationContext)
    {
      if (record == null)
      {
        throw new ArgumentNullException(nameof(record));
      }

      if (deserializationContext == null)
      {
        throw new ArgumentNullException(nameof(deserializationContext));
      }

      // The Id goes to the builder's constructor. The five bookkeeping columns after it use typed
      // getters with no NULL check, so those columns must hold values.
      var item = new CustomerBuilder(record.GetGuid(ColumnIndices.Id))
      {
        LocalRevision = record.GetInt32(ColumnIndices.LocalRevision),
        Timestamp = record.GetInt64(ColumnIndices.Timestamp),
        TimestampId = record.GetGuid(ColumnIndices.TimestampId),
        IsDeleted = record.GetBoolean(ColumnIndices.IsDeleted),
        IsKnownToRms = record.GetBoolean(ColumnIndices.IsKnownToRms),
      };
      // Each nullable text column follows the same pattern: IsDBNull is checked first because
      // GetString cannot return null, and a NULL becomes a null string.
      item.Name = record.IsDBNull(ColumnIndices.Name) ? (string?)null : record.GetString(ColumnIndices.Name);
      item.Surname = record.IsDBNull(ColumnIndices.Surname) ? (string?)null : record.GetString(ColumnIndices.Surname);
      item.Nick = record.IsDBNull(ColumnIndices.Nick) ? (string?)null : record.GetString(ColumnIndices.Nick);
      item.Comment = record.IsDBNull(ColumnIndices.Comment) ? (string?)null : record.GetString(ColumnIndices.Comment);
      item.CardNumber = record.IsDBNull(ColumnIndices.CardNumber) ? (string?)null : record.GetString(ColumnIndices.CardNumber);
      // The column stores only a Guid. The mapping schema turns it into an IUser with the help of
      // the deserialization context, and a NULL skips the conversion entirely.
      item.LinkedCounteragent =
        record.IsDBNull(ColumnIndices.LinkedCounteragent)
          ? (IUser?)null
          : CashServerMappingSchema.Instance.ConvertChangeType<IUser>(
            record.GetGuid(ColumnIndices.LinkedCounteragent), deserializationContext);
      // BraratroBizId, the flags and the two enum columns are read without a DBNull check. A NULL
      // in any of them makes the typed getter throw rather than yield a default.
      item.BraratroBizId = record.GetGuid(ColumnIndices.BraratroBizId);
      item.InBlackList = record.GetBoolean(ColumnIndices.InBlackList);
      item.BlackListReason = record.IsDBNull(ColumnIndices.BlackListReason) ? (string?)null : record.GetString(ColumnIndices.BlackListReason);
      item.DateCreated = record.IsDBNull(ColumnIndices.DateCreated) ? (DateTime?)null : record.GetDateTime(ColumnIndices.DateCreated);
      // This follows the same Guid-to-entity pattern as LinkedCounteragent, but the target is
      // IMarketingSource and the source column is MarketingSourceId.
      item.MarketingSource =
        record.IsDBNull(ColumnIndices.MarketingSource)
          ? (IMarketingSource?)null
          : CashServerMappingSchema.Instance.ConvertChangeType<IMarketingSource>(record.GetGuid(ColumnIndices.MarketingSource), deserializationContext);
      item.LastOrderDate = record.IsDBNull(ColumnIndices.LastOrderDate) ? (DateTime?)null : record.GetDateTime(ColumnIndices.LastOrderDate);
      item.BirthDate = record.IsDBNull(ColumnIndices.BirthDate) ? (DateTime?)null : record.GetDateTime(ColumnIndices.BirthDate);
      // Casting an int to an enum does not validate it. A stored number with no matching Gender
      // member is kept as that raw value instead of causing an error.
      item.Gender = (Gender)record.GetInt32(ColumnIndices.Gender);
      item.ReceivesOrderStatusNotifications = record.GetBoolean(ColumnIndices.ReceivesOrderStatusNotifications);
      item.ReceivesLoyaltySystemNotifications = record.GetBoolean(ColumnIndices.ReceivesLoyaltySystemNotifications);
      item.ReceivesPromotionalNotifications = record.GetBoolean(ColumnIndices.ReceivesPromotionalNotifications);
      // Consent has three states here: NULL maps to null, unlike the three notification flags
      // above, which must be non-NULL.
      item.PersonalDataConsent = record.IsDBNull(ColumnIndices.PersonalDataConsent) ? (bool?)null : record.GetBoolean(ColumnIndices.PersonalDataConsent);
      item.ConsentDateFrom = record.IsDBNull(ColumnIndices.ConsentDateFrom) ? (DateTime?)null : record.GetDateTime(ColumnIndices.ConsentDateFrom);
      item.ConsentDateTo = record.IsDBNull(ColumnIndices.ConsentDateTo) ? (DateTime?)null : record.GetDateTime(ColumnIndices.ConsentDateTo);
      item.ProcessingDateFrom = record.IsDBNull(ColumnIndices.ProcessingDateFrom) ? (DateTime?)null : record.GetDateTime(ColumnIndices.ProcessingDateFrom);
      item.ProcessingDateTo = record.IsDBNull(ColumnIndices.ProcessingDateTo) ? (DateTime?)null : record.GetDateTime(ColumnIndices.ProcessingDateTo);
      // This is the same unchecked int-to-enum cast used for Gender, and it mirrors the (int) cast
      // on the write side.
      item.PersonalDataStatus = (PersonalDataStatus)record.GetInt32(ColumnIndices.PersonalDataStatus);
      return item;
    }

    /// <summary>
    /// Creates a command on the connection and disposes it when done. The result list is fully
    /// built inside the using block, so no reader or command outlives the call.
    /// </summary>
    internal static IReadOnlyList<CustomerBuilder> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
    {
      if (connection == null)
      {
        throw new ArgumentNullException(nameof(connection));
      }

      if (deserializationContext == null)
      {
        throw new ArgumentNullException(nameof(deserializationContext));
      }

      using (var command = connection.CreateCommand())
      {
        // Delegates to the command overload, which sets its own text and transaction.
        return ReadAll(command, deserializationContext);
      }
    }

    /// <summary>
    /// Overwrites the command's text and transaction on every call, so any command can be passed
    /// in. An empty table yields an empty list, not null.
    /// </summary>
    internal static IReadOnlyList<CustomerBuilder> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
    {
      if (command == null)
      {
        throw new ArgumentNullException(nameof(command));
      }

      if (deserializationContext == null)
      {
        throw new ArgumentNullException(nameof(deserializationContext));
      }

      // The SELECT always runs with no transaction attached, even if the command came with one.
      command.Transaction = null;
      command.CommandText = $"SELECT * FROM [{TableName}]";

      var result = new List<CustomerBuilder>();
      using (var reader = command.ExecuteReader())
      {
        // This runs before the first reader.Read(), so the ordinals are cached from the reader's
        // schema even when the table has no rows.
        EnsureColumnIndices(reader);
        while (reader.Read())
        {
          result.Add(Read(reader, deserializationContext));
        }

        return result;
      }
    }

    /// <summary>
    /// Lists 29 columns and 29 parameters, in the same order as the ordinal container. Insert
    /// detects a prepared command by exact string equality with this text, so the text must stay
    /// stable.
    /// </summary>
    internal static readonly string InsertCommandText =
      $"INSERT INTO [{TableName}] ([Id], [LocalRevision], [Timestamp], [TimestampId], [IsDeleted], [IsKnownToRms], [Name], [Surname], [Nick], [Comment], [CardNumber], [LinkedCounteragent], [BraratroBizId], [InBlackList], [BlackListReason], [DateCreated], [MarketingSourceId], [LastOrderDate], [BirthDate], [Gender], [ReceivesOrderStatusNotifications], [ReceivesLoyaltySystemNotifications], [ReceivesPromotionalNotifications], [PersonalDataConsent], [ConsentDateFrom], [ConsentDateTo], [ProcessingDateFrom], [ProcessingDateTo], [PersonalDataStatus]) " +
      $"VALUES" + "" +
      $" (@Id, @LocalRevision, @Timestamp, @TimestampId, @IsDeleted, @IsKnownToRms, @Name, @Surname, @Nick, @Comment, @CardNumber, @LinkedCounteragent, @BraratroBizId, @InBlackList, @BlackListReason, @DateCreated, @MarketingSourceId, @LastOrderDate, @BirthDate, @Gender, @ReceivesOrderStatusNotifications, @ReceivesLoyaltySystemNotifications, @ReceivesPromotionalNotifications, @PersonalDataConsent, @ConsentDateFrom, @ConsentDateTo, @ProcessingDateFrom, @ProcessingDateTo, @PersonalDataStatus)";

    /// <summary>
    /// Returns whatever ExecuteNonQueryChecked reports for the INSERT. A command reused across
    /// calls keeps its parameter objects, and only their values change.
    /// </summary>
    internal static int Insert(Customer customer, DbCommand command)
    {
      if (customer == null)
      {
        throw new ArgumentNullException(nameof(customer));
      }

      if (command == null)
      {
        throw new ArgumentNullException(nameof(command));
      }

      // Fast path: the command was last prepared by this method, so all 29 parameters already
      // exist. A matching text with an empty parameter collection falls to the else branch
      // instead.
      if (command.CommandText == InsertCommandText && command.Parameters.Count > 0)
      {
        // Optimisation: parameters have been added already, reuse them.
        // You'd be surprised how much overhead it takes to initialize a DbCommand with 30 parameters and get rid of this invocation.
        command.Parameters["Id"].Value = customer.Id;
        command.Parameters["LocalRevision"].Value = customer.LocalRevision;
        command.Parameters["Timestamp"].Value = customer.Timestamp;
        command.Parameters["TimestampId"].Value = customer.TimestampId;
        command.Parameters["IsDeleted"].Value = customer.IsDeleted;
        command.Parameters["IsKnownToRms"].Value = customer.IsKnownToRms;
        // The (object) cast gives both sides of ?? a common type, so a null string is sent as
        // DBNull.Value instead of a null parameter value.
        command.Parameters["Name"].Value = customer.Name ?? (object)DBNull.Value;
        command.Parameters["Surname"].Value = customer.Surname ?? (object)DBNull.Value;
        command.Parameters["Nick"].Value = customer.Nick ?? (object)DBNull.Value;
        command.Parameters["Comment"].Value = customer.Comment ?? (object)DBNull.Value;
        command.Parameters["CardNumber"].Value = customer.CardNumber ?? (object)DBNull.Value;
        // A referenced entity is written as its Id only. A null reference becomes DBNull, which
        // mirrors the NULL check in Read.
        command.Parameters["LinkedCounteragent"].Value = customer.LinkedCounteragent?.Id ?? (object)DBNull.Value;
        command.Parameters["BraratroBizId"].Value = customer.BraratroBizId;
        command.Parameters["InBlackList"].Value = customer.InBlackList;
        command.Parameters["BlackListReason"].Value = customer.BlackListReason ?? (object)DBNull.Value;
        command.Parameters["DateCreated"].Value = customer.DateCreated ?? (object)DBNull.Value;
        // The parameter name is MarketingSourceId, matching the INSERT text, while the customer
        // property is MarketingSource.
        command.Parameters["MarketingSourceId"].Value = customer.MarketingSource?.Id ?? (object)DBNull.Value;
        command.Parameters["LastOrderDate"].Value = customer.LastOrderDate ?? (object)DBNull.Value;
        command.Parameters["BirthDate"].Value = customer.BirthDate ?? (object)DBNull.Value;
        // Enums are sent as their int value, so Read can restore them with GetInt32 and a cast.
        command.Parameters["Gender"].Value = (int) customer.Gender;
        command.Parameters["ReceivesOrderStatusNotifications"].Value = customer.ReceivesOrderStatusNotifications;
        command.Parameters["ReceivesLoyaltySystemNotifications"].Value = customer.ReceivesLoyaltySystemNotifications;
        command.Parameters["ReceivesPromotionalNotifications"].Value = customer.ReceivesPromotionalNotifications;
        command.Parameters["PersonalDataConsent"].Value = customer.PersonalDataConsent ?? (object)DBNull.Value;
        command.Parameters["ConsentDateFrom"].Value = customer.ConsentDateFrom ?? (object)DBNull.Value;
        command.Parameters["ConsentDateTo"].Value = customer.ConsentDateTo ?? (object)DBNull.Value;
        command.Parameters["ProcessingDateFrom"].Value = customer.ProcessingDateFrom ?? (object)DBNull.Value;
        command.Parameters["ProcessingDateTo"].Value = customer.ProcessingDateTo ?? (object)DBNull.Value;
        command.Parameters["PersonalDataStatus"].Value = (int) customer.PersonalDataStatus;
      }
      else
      {
        // When another statement last used the command, its text and parameters are dropped before
        // the new ones are added. For example, a command last used by TryUpdate gets the INSERT
        // text, an empty collection and 29 fresh parameters, and the next Insert then takes the
        // fast path.
        if (command.CommandText != InsertCommandText)
        {
          command.CommandText = InsertCommandText;
          command.Parameters.Clear();
        }

        // The parameters bind by name, so their order here does not have to match the column list.
        // It is kept aligned with the column list for readability.
        command.AddParameter("Id", customer.Id);
        command.AddParameter("LocalRevision", customer.LocalRevision);
        command.AddParameter("Timestamp", customer.Timestamp);
        command.AddParameter("TimestampId", customer.TimestampId);
        command.AddParameter("IsDeleted", customer.IsDeleted);
        command.AddParameter("IsKnownToRms", customer.IsKnownToRms);
        command.AddParameter("Name", customer.Name ?? (object)DBNull.Value);
        command.AddParameter("Surname", customer.Surname ?? (object)DBNull.Value);
        command.AddParameter("Nick", customer.Nick ?? (object)DBNull.Value);
        command.AddParameter("Comment", customer.Comment ?? (object)DBNull.Value);
        command.AddParameter("CardNumber", customer.CardNumber ?? (object)DBNull.Value);
        command.AddParameter("LinkedCounteragent", customer.LinkedCounteragent?.Id ?? (object)DBNull.Value);
        command.AddParameter("BraratroBizId", customer.BraratroBizId);
        command.AddParameter("InBlackList", customer.InBlackList);
        command.AddParameter("BlackListReason", customer.BlackListReason ?? (object)DBNull.Value);
        command.AddParameter("DateCreated", customer.DateCreated ?? (object)DBNull.Value);
        command.AddParameter("MarketingSourceId", customer.MarketingSource?.Id ?? (object)DBNull.Value);
        command.AddParameter("LastOrderDate", customer.LastOrderDate ?? (object)DBNull.Value);
        command.AddParameter("BirthDate", customer.BirthDate ?? (object)DBNull.Value);
        // Same int conversion as the fast path, so both branches send identical values for the
        // same customer.
        command.AddParameter("Gender", (int) customer.Gender);
        command.AddParameter("ReceivesOrderStatusNotifications", customer.ReceivesOrderStatusNotifications);
        command.AddParameter("ReceivesLoyaltySystemNotifications", customer.ReceivesLoyaltySystemNotifications);
        command.AddParameter("ReceivesPromotionalNotifications", customer.ReceivesPromotionalNotifications);
        command.AddParameter("PersonalDataConsent", customer.PersonalDataConsent ?? (object)DBNull.Value);
        command.AddParameter("ConsentDateFrom", customer.ConsentDateFrom ?? (object)DBNull.Value);
        command.AddParameter("ConsentDateTo", customer.ConsentDateTo ?? (object)DBNull.Value);
        command.AddParameter("ProcessingDateFrom", customer.ProcessingDateFrom ?? (object)DBNull.Value);
        command.AddParameter("ProcessingDateTo", customer.ProcessingDateTo ?? (object)DBNull.Value);
        command.AddParameter("PersonalDataStatus", (int) customer.PersonalDataStatus);
      }

      // Both branches reach this point with the same 29 values set, so the result does not depend
      // on which branch prepared the command.
      return command.ExecuteNonQueryChecked();
    }

    internal static readonly string TryUpdateCommandText =
      $"UPDATE [{TableName}] SET [Id]=@Id, [LocalRevision]=@LocalRevision, [Timestamp]=@Timestamp, [TimestampId]=@TimestampId, [IsDeleted]=@IsDeleted, [IsKnownToRms]=@IsKnownToRms, [Name]=@Name, [Surname]=@Surname, [Nick]=@Nick, [Comment]=@Comment, [CardNumber]=@CardNumber, [LinkedCounteragent]=@LinkedCounteragent, [BraratroBizId]=@BraratroBizId, [InBlackList]=@InBlackList, [BlackListReason]=@BlackListReason, [DateCreated]=@DateCreated, [MarketingSourceId]=@MarketingSourceId, [LastOrderDate]=@LastOrderDate, [BirthDate]=@BirthDate, [Gender]=@Gender, [ReceivesOrderStatusNotifications]=@ReceivesOrderStatusNotifications, [ReceivesLoyaltySystemNotifications]=@ReceivesLoyaltySystemNotifications, [ReceivesPromotionalNotifications]=@ReceivesPromotionalNotifications, [PersonalDataConsent]=@PersonalDataConsent, [ConsentDateFrom]=@ConsentDateFrom, [ConsentDateTo]=@ConsentDateTo, [ProcessingDateFrom]=@ProcessingDateFrom, [ProcessingDateTo]=@ProcessingDateTo, [PersonalDataStatus]=@PersonalDataStatus WHERE [Id]=@Id";

    /// <summary>
    /// Writes the row only when the customer's revision is newer than the given pair. On success it
    /// advances the caller's localRevision counter through the ref parameter.
    /// </summary>
    internal static bool TryUpdate(Customer customer, DbCommand command, long timestamp, Guid timestampId, ref int localRevision)
    {
      if (customer == null)
      {
        throw new ArgumentNullException(nameof(customer));
      }

      if (command == null)
      {
        throw new ArgumentNullException(nameof(command));
      }

      // A CompareTo result of zero or less means the customer's revision is equal to or ordered
      // before the given pair. In that case nothing is written and the counter stays unchanged.
      if (customer.CommonRevision.CompareTo(new CommonEntityRevision(timestamp, timestampId)) <= 0)
      {
        return false;
      }

      // The pre-increment changes the caller's counter before the customer sees it. For example,
      // 41 becomes 42, and both the customer and the caller end up with 42. This runs before the
      // parameters are filled, so the LocalRevision value written reflects this update.
      customer.UpdateLocalRevision(++localRevision);
      // This is the same reuse check as in Insert, but against the UPDATE text. A command
      // alternating between Insert and TryUpdate rebuilds its parameters on every switch.
      if (command.CommandText == TryUpdateCommandText && command.Parameters.Count > 0)
      {
        // Optimisation: parameters have been added already, reuse them.
        // You'd be surprised how much overhead it takes to initialize a DbCommand with 30 parameters and get rid of this invocation.
        command.Parameters["Id"].Value = customer.Id;
        command.Parameters["LocalRevision"].Value = customer.LocalRevision;
        command.Parameters["Timestamp"].Value = customer.Timestamp;
        command.Parameters["TimestampId"].Value = customer.TimestampId;
        command.Parameters["IsDeleted"].Value = customer.IsDeleted;
        command.Parameters["IsKnownToRms"].Value = customer.IsKnownToRms;
        command.Parameters["Name"].Value = customer.Name ?? (object)DBNull.Value;
        command.Parameters["Surname"].Value = customer.Surname ?? (object)DBNull.Value;
        command.Parameters["Nick"].Value = customer.Nick ?? (object)DBNull.Value;
        command.Parameters["Comment"].Value = customer.Comment ?? (object)DBNull.Value;
        command.Parameters["CardNumber"].Value = customer.CardNumber ?? (object)DBNull.Value;
        command.Parameters["LinkedCounteragent"].Value = customer.LinkedCounteragent?.Id ?? (object)DBNull.Value;
        command.Parameters["BraratroBizId"].Value = customer.BraratroBizId;
        command.Parameters["InBlackList"].Value = customer.InBlackList;
        command.Parameters["BlackListReason"].Value = customer.BlackListReason ?? (object)DBNull.Value;
        command.Parameters["DateCreated"].Value = customer.DateCreated ?? (object)DBNull.Value;
        command.Parameters["MarketingSourceId"].Value = customer.MarketingSource?.Id ?? (object)DBNull.Value;
        command.Parameters["LastOrderDate"].Value = customer.LastOrderDate ?? (object)DBNull.Value;
        command.Parameters["BirthDate"].Value = customer.BirthDate ?? (object)DBNull.Value;
        command.Parameters["Gender"].Value = (int) customer.Gender;
        command.Parameters["ReceivesOrderStatusNotifications"].Value = customer.ReceivesOrderStatusNotifications;
        command.Parameters["ReceivesLoyaltySystemNotifications"].Value = customer.ReceivesLoyaltySystemNotifications;
        command.Parameters["ReceivesPromotionalNotifications"].Value = customer.ReceivesPromotionalNotifications;
        command.Parameters["PersonalDataConsent"].Value = customer.PersonalDataConsent ?? (object)DBNull.Value;
        command.Parameters["ConsentDateFrom"].Value = customer.ConsentDateFrom ?? (object)DBNull.Value;
        command.Parameters["ConsentDateTo"].Value = customer.ConsentDateTo ?? (object)DBNull.Value;
        command.Parameters["ProcessingDateFrom"].Value = customer.ProcessingDateFrom ?? (object)DBNull.Value;
        command.Parameters["ProcessingDateTo"].Value = customer.ProcessingDateTo ?? (object)DBNull.Value;
        command.Parameters["PersonalDataStatus"].Value = (int) customer.PersonalDataStatus;
      }
      else
      {
        // Text from another statement is replaced and its parameters are cleared. If only the
        // parameters are missing, the text is kept and the 29 parameters are simply added.
        if (command.CommandText != TryUpdateCommandText)
        {
          command.CommandText = TryUpdateCommandText;
          command.Parameters.Clear();
        }

        // The single Id parameter feeds both the SET clause and the WHERE clause of the UPDATE.
        command.AddParameter("Id", customer.Id);
        command.AddParameter("LocalRevision", customer.LocalRevision);
        command.AddParameter("Timestamp", customer.Timestamp);
        command.AddParameter("TimestampId", customer.TimestampId);
        command.AddParameter("IsDeleted", customer.IsDeleted);
        command.AddParameter("IsKnownToRms", customer.IsKnownToRms);
        command.AddParameter("Name", customer.Name ?? (object)DBNull.Value);
        command.AddParameter("Surname", customer.Surname ?? (object)DBNull.Value);
        command.AddParameter("Nick", customer.Nick ?? (object)DBNull.Value);
        command.AddParameter("Comment", customer.Comment ?? (object)DBNull.Value);
        command.AddParameter("CardNumber", customer.CardNumber ?? (object)DBNull.Value);
        command.AddParameter("LinkedCounteragent", customer.LinkedCounteragent?.Id ?? (object)DBNull.Value);
        command.AddParameter("BraratroBizId", customer.BraratroBizId);
        command.AddParameter("InBlackList", customer.InBlackList);
        command.AddParameter("BlackListReason", customer.BlackListReason ?? (object)DBNull.Value);
        command.AddParameter("DateCreated", customer.DateCreated ?? (object)DBNull.Value);
        command.AddParameter("MarketingSourceId", customer.MarketingSource?.Id ?? (object)DBNull.Value);
        command.AddParameter("LastOrderDate", customer.LastOrderDate ?? (object)DBNull.Value);
        command.AddParameter("BirthDate", customer.BirthDate ?? (object)DBNull.Value);
        command.AddParameter("Gender", (int) customer.Gender);
        command.AddParameter("ReceivesOrderStatusNotifications", customer.ReceivesOrderStatusNotifications);
        command.AddParameter("ReceivesLoyaltySystemNotifications", customer.ReceivesLoyaltySystemNotifications);
        command.AddParameter("ReceivesPromotionalNotifications", customer.ReceivesPromotionalNotifications);
        command.AddParameter("PersonalDataConsent", customer.PersonalDataConsent ?? (object)DBNull.Value);
        command.AddParameter("ConsentDateFrom", customer.ConsentDateFrom ?? (object)DBNull.Value);
        command.AddParameter("ConsentDateTo", customer.ConsentDateTo ?? (object)DBNull.Value);
        command.AddParameter("ProcessingDateFrom", customer.ProcessingDateFrom ?? (object)DBNull.Value);
        command.AddParameter("ProcessingDateTo", customer.ProcessingDateTo ?? (object)DBNull.Value);
        command.AddParameter("PersonalDataStatus", (int) customer.PersonalDataStatus);
      }

      // The affected-row count is not inspected. True means the revision check passed and the
      // statement ran.
      command.ExecuteNonQueryChecked();
      return true;
    }
  }
}
