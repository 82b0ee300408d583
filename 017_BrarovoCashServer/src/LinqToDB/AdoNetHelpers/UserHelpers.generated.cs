/*
 * Maps rows of the Users table to User objects and back through plain ADO.NET commands. Reads go
 * through a shared, lazily filled cache of column ordinals. Each reading method opens a reader,
 * calls EnsureColumnIndices with it, and then hands each row to Read. Read builds the entity
 * through the deserialization context and resolves the related role, price category and cooking
 * place references by id. Writes build a full-column INSERT or UPDATE with named parameters,
 * turning nulls into DBNull. UpdateOrInsertAndDelete combines them inside one caller-supplied
 * transaction: it tries an update per user, inserts when no row matched, and then deletes the
 * given ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using IxteMex.Common.Extensions;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
  /// <summary>
  /// ADO.NET helper class for <see cref="User"/>.
  /// </summary>
  internal static class UserHelpers
  {
    /********** Table name **********/

    /// <summary>
    /// The table name. 
    /// </summary>
    internal const string TableName = "Users";

    /********** Index names **********/

    /// <summary>
    /// The primary key index name. 
    /// </summary>
    internal const string PkIndexName = "PK_Users";

    /********** Column indexes **********/

    internal sealed class ColumnIndicesContainer
    {
      /// <summary>
      /// Resolves every column name to its ordinal once, so Read can use integer indexes for each
      /// row instead of looking up names. GetOrdinal throws when a name is absent, so a reader that
      /// lacks any of these columns fails here rather than partway through a row. Four members take
      /// a differently named column: MainRole reads MainRoleId, PriceCategory reads
      /// PriceCategoryId, NonSubstitutedCard reads CardSlip, and CookWorkPlace reads
      /// CookWorkPlaceId. These are the same column names that the INSERT and UPDATE statements
      /// use.
      /// </summary>
      public ColumnIndicesContainer(IDataRecord record)
      {
        this.Id = record.GetOrdinal("Id");
        this.Revision = record.GetOrdinal("Revision");
        this.Deleted = record.GetOrdinal("Deleted");
        this.IsAdmin = record.GetOrdinal("IsAdmin");
        this.NameValue = record.GetOrdinal("NameValue");
        this.NameResourceId = record.GetOrdinal("NameResourceId");
        this.FirstName = record.GetOrdinal("FirstName");
        this.MiddleName = record.GetOrdinal("MiddleName");
        this.LastName = record.GetOrdinal("LastName");
        this.Pin = record.GetOrdinal("Pin");
        this.Code = record.GetOrdinal("Code");
        this.CellPhone = record.GetOrdinal("CellPhone");
        this.Email = record.GetOrdinal("Email");
        this.DeactivationDate = record.GetOrdinal("DeactivationDate");
        this.ActivationDate = record.GetOrdinal("ActivationDate");
        this.Type = record.GetOrdinal("Type");
        this.IsSystem = record.GetOrdinal("IsSystem");
        this.SupportUser = record.GetOrdinal("SupportUser");
        this.PasswordExpirationDate = record.GetOrdinal("PasswordExpirationDate");
        this.MainRole = record.GetOrdinal("MainRoleId");
        this.DontAllowOperationsWithoutCard = record.GetOrdinal("DontAllowOperationsWithoutCard");
        this.PriceCategory = record.GetOrdinal("PriceCategoryId");
        this.OnlyForPlugins = record.GetOrdinal("OnlyForPlugins");
        this.NonSubstitutedCard = record.GetOrdinal("CardSlip");
        this.AssignedToCurrentDepartment = record.GetOrdinal("AssignedToCurrentDepartment");
        this.LegalAddress = record.GetOrdinal("LegalAddress");
        this.TaxpayerIdNumber = record.GetOrdinal("TaxpayerIdNumber");
        this.AccountingReasonCode = record.GetOrdinal("AccountingReasonCode");
        this.Company = record.GetOrdinal("Company");
        this.BusinessClassificationCode = record.GetOrdinal("BusinessClassificationCode");
        this.Bank = record.GetOrdinal("Bank");
        this.SettlementAccount = record.GetOrdinal("SettlementAccount");
        this.Bik = record.GetOrdinal("Bik");
        this.CorrespondentAccount = record.GetOrdinal("CorrespondentAccount");
        this.CookWorkPlace = record.GetOrdinal("CookWorkPlaceId");
        this.PublicExternalDataString = record.GetOrdinal("PublicExternalDataString");
        this.FfdAgentType = record.GetOrdinal("FfdAgentType");
        this.ExternalPin = record.GetOrdinal("ExternalPin");
        this.Snils = record.GetOrdinal("Snils");
      }

      /// <summary>
      /// Each field holds the zero-based ordinal of its column in the reader the container was
      /// built from; renamed columns are the ones noted on the constructor.
      /// </summary>
      internal readonly int Id;
      internal readonly int Revision;
      internal readonly int Deleted;
      internal readonly int IsAdmin;
      internal readonly int NameValue;
      internal readonly int NameResourceId;
      internal readonly int FirstName;
      internal readonly int MiddleName;
      internal readonly int LastName;
      internal readonly int Pin;
      internal readonly int Code;
      internal readonly int CellPhone;
      internal readonly int Email;
      internal readonly int DeactivationDate;
      internal readonly int ActivationDate;
      internal readonly int Type;
      internal readonly int IsSystem;
      internal readonly int SupportUser;
      internal readonly int PasswordExpirationDate;
      internal readonly int MainRole;
      internal readonly int DontAllowOperationsWithoutCard;
      internal readonly int PriceCategory;
      internal readonly int OnlyForPlugins;
      internal readonly int NonSubstitutedCard;
      internal readonly int AssignedToCurrentDepartment;
      internal readonly int LegalAddress;
      internal readonly int TaxpayerIdNumber;
      internal readonly int AccountingReasonCode;
      internal readonly int Company;
      internal readonly int BusinessClassificationCode;
      internal readonly int Bank;
      internal readonly int SettlementAccount;
      internal readonly int Bik;
      internal readonly int CorrespondentAccount;
      internal readonly int CookWorkPlace;
      internal readonly int PublicExternalDataString;
      internal readonly int FfdAgentType;
      internal readonly int ExternalPin;
      internal readonly int Snils;
    }

    /// <summary>
    /// Shared by every call in the process. It stays null until the first EnsureColumnIndices call
    /// and is never reset afterwards, so every later reader is expected to return the columns of
    /// SELECT * FROM [Users] in the same order.
    /// </summary>
    private static ColumnIndicesContainer columnIndices;

    /// <summary>
    /// Any row read before EnsureColumnIndices has run gets an InvalidOperationException with a
    /// clear message, instead of a null reference deep inside Read.
    /// </summary>
    private static ColumnIndicesContainer ColumnIndices
    {
      get
      {
        return UserHelpers.columnIndices ?? throw new InvalidOperationException("Column indices for User haven't been initialized yet.");
      }
    }

    /// <summary>
    /// Builds the container only on the first call; later calls ignore their record, so the
    /// ordinals stay those of the first reader seen. Every reading method here calls this right
    /// after ExecuteReader and before the first row is read.
    /// </summary>
    internal static void EnsureColumnIndices(IDataRecord record)
    {
      UserHelpers.columnIndices = UserHelpers.columnIndices ?? new ColumnIndicesContainer(record);
    }

    /********** Reading **********/

    internal static User Read(IDataRecord record, IDeserializationContext deserializationContext)
    {
      if (record == null)
      {
        throw new ArgumentNullException("record");
      }
      if (deserializationContext == null)
      {
        throw new ArgumentNullException("deserializationContext");
      }

      // The context is asked for the entity by key and concrete type before any field is filled,
      // so the object it returns is the one that the remaining lines populate.
      Guid id = record.GetGuid(ColumnIndices.Id);
      User result = deserializationContext.CreateRootEntity<User>(id /* Id */, typeof (User));
      result.Id = record.GetGuid(ColumnIndices.Id);
      // Non-nullable columns are read directly with the typed getter and no DBNull check.
      result.Revision = record.GetInt32(ColumnIndices.Revision);
      result.Deleted = record.GetBoolean(ColumnIndices.Deleted);
      result.IsAdmin = record.GetBoolean(ColumnIndices.IsAdmin);
      // Nullable text columns turn DBNull into a null string; any stored value, including an empty
      // string, is passed through as read.
      result.NameValue = record.IsDBNull(ColumnIndices.NameValue) ? (String) null : record.GetString(ColumnIndices.NameValue);
      result.NameResourceId = record.IsDBNull(ColumnIndices.NameResourceId) ? (String) null : record.GetString(ColumnIndices.NameResourceId);
      result.FirstName = record.IsDBNull(ColumnIndices.FirstName) ? (String) null : record.GetString(ColumnIndices.FirstName);
      result.MiddleName = record.IsDBNull(ColumnIndices.MiddleName) ? (String) null : record.GetString(ColumnIndices.MiddleName);
      result.LastName = record.IsDBNull(ColumnIndices.LastName) ? (String) null : record.GetString(ColumnIndices.LastName);
      result.Pin = record.IsDBNull(ColumnIndices.Pin) ? (String) null : record.GetString(ColumnIndices.Pin);
      result.Code = record.IsDBNull(ColumnIndices.Code) ? (String) null : record.GetString(ColumnIndices.Code);
      result.CellPhone = record.IsDBNull(ColumnIndices.CellPhone) ? (String) null : record.GetString(ColumnIndices.CellPhone);
      result.Email = record.IsDBNull(ColumnIndices.Email) ? (String) null : record.GetString(ColumnIndices.Email);
      // Nullable date columns turn DBNull into a null DateTime?; otherwise the stored value is
      // read with GetDateTime.
      result.DeactivationDate = record.IsDBNull(ColumnIndices.DeactivationDate) ? (DateTime?) null : record.GetDateTime(ColumnIndices.DeactivationDate);
      result.ActivationDate = record.IsDBNull(ColumnIndices.ActivationDate) ? (DateTime?) null : record.GetDateTime(ColumnIndices.ActivationDate);
      // The stored integer is cast straight to UserType. C# does no range check, so a number with
      // no named member still yields a UserType holding that number, and Insert and Update write
      // it back unchanged through the (Int32) cast.
      result.Type = (UserType) record.GetInt32(ColumnIndices.Type);
      result.IsSystem = record.GetBoolean(ColumnIndices.IsSystem);
      result.SupportUser = record.GetBoolean(ColumnIndices.SupportUser);
      result.PasswordExpirationDate = record.IsDBNull(ColumnIndices.PasswordExpirationDate) ? (DateTime?) null : record.GetDateTime(ColumnIndices.PasswordExpirationDate);
      // Foreign keys become entity references. A DBNull id leaves the reference null; otherwise
      // the Guid and the deserialization context go to the mapping schema's ConvertChangeType for
      // the IRole target type. PriceCategory and CookWorkPlace below follow the same pattern.
      result.MainRole = record.IsDBNull(ColumnIndices.MainRole) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IRole>(record.GetGuid(ColumnIndices.MainRole), deserializationContext);
      result.DontAllowOperationsWithoutCard = record.GetBoolean(ColumnIndices.DontAllowOperationsWithoutCard);
      result.PriceCategory = record.IsDBNull(ColumnIndices.PriceCategory) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IClientPriceCategory>(record.GetGuid(ColumnIndices.PriceCategory), deserializationContext);
      result.OnlyForPlugins = record.GetBoolean(ColumnIndices.OnlyForPlugins);
      // CardSlip has no DBNull branch, so this line expects the column to hold a value in every
      // row. Insert and Update likewise pass this property without a DBNull fallback.
      result.NonSubstitutedCard = record.GetString(ColumnIndices.NonSubstitutedCard);
      result.AssignedToCurrentDepartment = record.GetBoolean(ColumnIndices.AssignedToCurrentDepartment);
      result.LegalAddress = record.IsDBNull(ColumnIndices.LegalAddress) ? (String) null : record.GetString(ColumnIndices.LegalAddress);
      result.TaxpayerIdNumber = record.IsDBNull(ColumnIndices.TaxpayerIdNumber) ? (String) null : record.GetString(ColumnIndices.TaxpayerIdNumber);
      result.AccountingReasonCode = record.IsDBNull(ColumnIndices.AccountingReasonCode) ? (String) null : record.GetString(ColumnIndices.AccountingReasonCode);
      result.Company = record.IsDBNull(ColumnIndices.Company) ? (String) null : record.GetString(ColumnIndices.Company);
      result.BusinessClassificationCode = record.IsDBNull(ColumnIndices.BusinessClassificationCode) ? (String) null : record.GetString(ColumnIndices.BusinessClassificationCode);
      result.Bank = record.IsDBNull(ColumnIndices.Bank) ? (String) null : record.GetString(ColumnIndices.Bank);
      result.SettlementAccount = record.IsDBNull(ColumnIndices.SettlementAccount) ? (String) null : record.GetString(ColumnIndices.SettlementAccount);
      result.Bik = record.IsDBNull(ColumnIndices.Bik) ? (String) null : record.GetString(ColumnIndices.Bik);
      result.CorrespondentAccount = record.IsDBNull(ColumnIndices.CorrespondentAccount) ? (String) null : record.GetString(ColumnIndices.CorrespondentAccount);
      result.CookWorkPlace = record.IsDBNull(ColumnIndices.CookWorkPlace) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.ICookingPlaceType>(record.GetGuid(ColumnIndices.CookWorkPlace), deserializationContext);
      result.PublicExternalDataString = record.IsDBNull(ColumnIndices.PublicExternalDataString) ? (String) null : record.GetString(ColumnIndices.PublicExternalDataString);
      // FfdAgentType is read as a raw object and converted to the enum type by the mapping schema,
      // rather than cast from an integer. Insert and Update use the schema's ConvertParameterValue
      // for the opposite direction.
      result.FfdAgentType = record.IsDBNull(ColumnIndices.FfdAgentType) ? (FfdAgentType?) null : (FfdAgentType) CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.FfdAgentType), typeof(FfdAgentType));
      result.ExternalPin = record.IsDBNull(ColumnIndices.ExternalPin) ? (String) null : record.GetString(ColumnIndices.ExternalPin);
      result.Snils = record.IsDBNull(ColumnIndices.Snils) ? (String) null : record.GetString(ColumnIndices.Snils);

      // The context is notified only after every column has been assigned, and the entity's own
      // AfterDeserialization hook runs last, so both see a fully populated object.
      deserializationContext.OnDeserialized(result);
      result.AfterDeserialization();

      return result;
    }

    /// <summary>
    /// Creates a fresh command on the connection and disposes it once the list is built; the
    /// overload that takes a command runs the actual query.
    /// </summary>
    internal static IReadOnlyList<User> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
    {
      if (connection == null)
      {
        throw new ArgumentNullException("connection");
      }
      if (deserializationContext == null)
      {
        throw new ArgumentNullException("deserializationContext");
      }

      using (IDbCommand command = connection.CreateCommand())
      {
        return UserHelpers.ReadAll(command, deserializationContext);
      }
    }

    /// <summary>
    /// Rows are buffered into a List while the reader is open, and an empty table gives an empty
    /// list. The command text is overwritten, but parameters already on the command are left in
    /// place.
    /// </summary>
    internal static IReadOnlyList<User> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
    {
      if (command == null)
      {
        throw new ArgumentNullException("command");
      }
      if (deserializationContext == null)
      {
        throw new ArgumentNullException("deserializationContext");
      }

      // Clears any transaction on the command, so the query runs without a transaction even when a
      // reused command carried one.
      command.Transaction = null;
      command.CommandText = "SELECT * FROM [Users]";
      List<User> result = new List<User>();
      // The reader is disposed when the block exits, including when Read throws partway through
      // the rows.
      using (IDataReader reader = command.ExecuteReader())
      {
        // Ordinals are cached from this reader before the first row is read, because Read depends
        // on them.
        UserHelpers.EnsureColumnIndices(reader);
        while (reader.Read())
        {
          result.Add(Read(reader, deserializationContext));
        }
        return result;
      }
    }

    internal static User ReadOrDefault(IDbConnection connection, Guid id, IDeserializationContext deserializationContext)
    {
      if (connection == null)
      {
        throw new ArgumentNullException("connection");
      }
      if (deserializationContext == null)
      {
        throw new ArgumentNullException("deserializationContext");
      }

      using (IDbCommand command = connection.CreateCommand())
      {
        /********** Find by primary key **********/
        command.CommandText = "SELECT * FROM [Users] WHERE [Id]=@Id";
        // A newly created command has no parameters yet, so unlike the overload that reuses a
        // caller's command, no Clear is needed here.
        command.AddParameter("Id", id);

        /********** Read **********/
        command.Transaction = null;
        using (IDataReader reader = command.ExecuteReader())
        {
          UserHelpers.EnsureColumnIndices(reader);
          // When reader.Read() returns false, no row has that id, so the method returns null
          // instead of throwing.
          return reader.Read() ? Read(reader, deserializationContext) : null;
        }
      }
    }

    internal static User ReadOrDefault(IDbCommand command, Guid id, IDeserializationContext deserializationContext)
    {
      if (command == null)
      {
        throw new ArgumentNullException("command");
      }
      if (deserializationContext == null)
      {
        throw new ArgumentNullException("deserializationContext");
      }

      /********** Find by primary key **********/
      command.CommandText = "SELECT * FROM [Users] WHERE [Id]=@Id";
      command.Parameters.Clear();
      command.AddParameter("Id", id);

      /********** Read **********/
      command.Transaction = null;
      using (IDataReader reader = command.ExecuteReader())
      {
        UserHelpers.EnsureColumnIndices(reader);
        return reader.Read() ? Read(reader, deserializationContext) : null;
      }
    }

    /********** Inserting **********/ 

    /// <summary>
    /// Inserts the specified User to the database using the specified <see cref="IDbCommand"/>,
    /// expects the specified command to be set with a transaction and prepared (if applicable).
    /// </summary>
    internal static int Insert(User user, IDbCommand command)
    {
      if (user == null)
      {
        throw new ArgumentNullException("user");
      }
      if (command == null)
      {
        throw new ArgumentNullException("command");
      }

      // The column list and the VALUES list are in the same order, and each parameter is named
      // after its column. Adding a column means changing this SQL, both parameter blocks here and
      // in Update, the ordinal container, and Read.
      command.CommandText =
        "INSERT INTO [Users] ([Id], [Revision], [Deleted], [IsAdmin], [NameValue], [NameResourceId], [FirstName], [MiddleName], [LastName], [Pin], [Code], [CellPhone], [Email], [DeactivationDate], [ActivationDate], [Type], [IsSystem], [SupportUser], [PasswordExpirationDate], [MainRoleId], [DontAllowOperationsWithoutCard], [PriceCategoryId], [OnlyForPlugins], [CardSlip], [AssignedToCurrentDepartment], [LegalAddress], [TaxpayerIdNumber], [AccountingReasonCode], [Company], [BusinessClassificationCode], [Bank], [SettlementAccount], [Bik], [CorrespondentAccount], [CookWorkPlaceId], [PublicExternalDataString], [FfdAgentType], [ExternalPin], [Snils]) VALUES (@Id, @Revision, @Deleted, @IsAdmin, @NameValue, @NameResourceId, @FirstName, @MiddleName, @LastName, @Pin, @Code, @CellPhone, @Email, @DeactivationDate, @ActivationDate, @Type, @IsSystem, @SupportUser, @PasswordExpirationDate, @MainRoleId, @DontAllowOperationsWithoutCard, @PriceCategoryId, @OnlyForPlugins, @CardSlip, @AssignedToCurrentDepartment, @LegalAddress, @TaxpayerIdNumber, @AccountingReasonCode, @Company, @BusinessClassificationCode, @Bank, @SettlementAccount, @Bik, @CorrespondentAccount, @CookWorkPlaceId, @PublicExternalDataString, @FfdAgentType, @ExternalPin, @Snils)";
      // UpdateOrInsertAndDelete runs Update, Insert and DELETE through one command, so the
      // previous statement's parameters would otherwise still be attached.
      command.Parameters.Clear();
      command.AddParameter("Id", user.Id);
      command.AddParameter("Revision", user.Revision);
      command.AddParameter("Deleted", user.Deleted);
      command.AddParameter("IsAdmin", user.IsAdmin);
      // Null strings and empty nullable values become DBNull.Value; the (Object) cast lets ??
      // combine a string or DateTime? with DBNull. For example, a user whose Email is null sends
      // DBNull, while a DeactivationDate holding a value sends the boxed DateTime.
      command.AddParameter("NameValue", user.NameValue ?? (Object) DBNull.Value);
      command.AddParameter("NameResourceId", user.NameResourceId ?? (Object) DBNull.Value);
      command.AddParameter("FirstName", user.FirstName ?? (Object) DBNull.Value);
      command.AddParameter("MiddleName", user.MiddleName ?? (Object) DBNull.Value);
      command.AddParameter("LastName", user.LastName ?? (Object) DBNull.Value);
      command.AddParameter("Pin", user.Pin ?? (Object) DBNull.Value);
      command.AddParameter("Code", user.Code ?? (Object) DBNull.Value);
      command.AddParameter("CellPhone", user.CellPhone ?? (Object) DBNull.Value);
      command.AddParameter("Email", user.Email ?? (Object) DBNull.Value);
      command.AddParameter("DeactivationDate", user.DeactivationDate ?? (Object) DBNull.Value);
      command.AddParameter("ActivationDate", user.ActivationDate ?? (Object) DBNull.Value);
      // The enum is written as its integer value, which is the same number Read casts back to
      // UserType.
      command.AddParameter("Type", (Int32) user.Type);
      command.AddParameter("IsSystem", user.IsSystem);
      command.AddParameter("SupportUser", user.SupportUser);
      command.AddParameter("PasswordExpirationDate", user.PasswordExpirationDate ?? (Object) DBNull.Value);
      // Related entities are stored by id. The reference is cast to IWithId<Guid> and its Id is
      // taken, and a null reference gives DBNull. The explicit cast throws InvalidCastException if
      // the assigned object does not implement that interface.
      command.AddParameter("MainRoleId", ((Brarovo.Framework.Data.IWithId<Guid>) user.MainRole)?.Id ?? (Object) DBNull.Value);
      command.AddParameter("DontAllowOperationsWithoutCard", user.DontAllowOperationsWithoutCard);
      command.AddParameter("PriceCategoryId", ((Brarovo.Framework.Data.IWithId<Guid>) user.PriceCategory)?.Id ?? (Object) DBNull.Value);
      command.AddParameter("OnlyForPlugins", user.OnlyForPlugins);
      command.AddParameter("CardSlip", user.NonSubstitutedCard);
      command.AddParameter("AssignedToCurrentDepartment", user.AssignedToCurrentDepartment);
      command.AddParameter("LegalAddress", user.LegalAddress ?? (Object) DBNull.Value);
      command.AddParameter("TaxpayerIdNumber", user.TaxpayerIdNumber ?? (Object) DBNull.Value);
      command.AddParameter("AccountingReasonCode", user.AccountingReasonCode ?? (Object) DBNull.Value);
      command.AddParameter("Company", user.Company ?? (Object) DBNull.Value);
      command.AddParameter("BusinessClassificationCode", user.BusinessClassificationCode ?? (Object) DBNull.Value);
      command.AddParameter("Bank", user.Bank ?? (Object) DBNull.Value);
      command.AddParameter("SettlementAccount", user.SettlementAccount ?? (Object) DBNull.Value);
      command.AddParameter("Bik", user.Bik ?? (Object) DBNull.Value);
      command.AddParameter("CorrespondentAccount", user.CorrespondentAccount ?? (Object) DBNull.Value);
      command.AddParameter("CookWorkPlaceId", ((Brarovo.Framework.Data.IWithId<Guid>) user.CookWorkPlace)?.Id ?? (Object) DBNull.Value);
      command.AddParameter("PublicExternalDataString", user.PublicExternalDataString ?? (Object) DBNull.Value);
      // FfdAgentType goes through the mapping schema's ConvertParameterValue with the enum type
      // instead of being written as an int or DBNull directly, mirroring the ConvertChangeType
      // used when reading it.
      command.AddParameter("FfdAgentType", CashServerMappingSchema.Instance.ConvertParameterValue(user.FfdAgentType, typeof(Brarovo.Data.FfdAgentType)));
      command.AddParameter("ExternalPin", user.ExternalPin ?? (Object) DBNull.Value);
      command.AddParameter("Snils", user.Snils ?? (Object) DBNull.Value);
      // Returns whatever ExecuteNonQueryChecked yields for the insert; UpdateOrInsertAndDelete
      // does not use this value.
      return command.ExecuteNonQueryChecked();
    }

    /********** Updating **********/

    /// <summary>
    /// Updates the specified User in the database using the specified <see cref="IDbCommand"/>,
    /// expects the specified command to be set with a transaction and prepared (if applicable).
    /// </summary>
    internal static int Update(User user, IDbCommand command)
    {
      if (user == null)
      {
        throw new ArgumentNullException("user");
      }
      if (command == null)
      {
        throw new ArgumentNullException("command");
      }

      // Every column except Id is overwritten from the object; Id only selects the row. A user
      // whose Id is not in the table therefore changes nothing, and the affected-row count is
      // zero.
      command.CommandText =
        "UPDATE [Users] SET [Revision]=@Revision, [Deleted]=@Deleted, [IsAdmin]=@IsAdmin, [NameValue]=@NameValue, [NameResourceId]=@NameResourceId, [FirstName]=@FirstName, [MiddleName]=@MiddleName, [LastName]=@LastName, [Pin]=@Pin, [Code]=@Code, [CellPhone]=@CellPhone, [Email]=@Email, [DeactivationDate]=@DeactivationDate, [ActivationDate]=@ActivationDate, [Type]=@Type, [IsSystem]=@IsSystem, [SupportUser]=@SupportUser, [PasswordExpirationDate]=@PasswordExpirationDate, [MainRoleId]=@MainRoleId, [DontAllowOperationsWithoutCard]=@DontAllowOperationsWithoutCard, [PriceCategoryId]=@PriceCategoryId, [OnlyForPlugins]=@OnlyForPlugins, [CardSlip]=@CardSlip, [AssignedToCurrentDepartment]=@AssignedToCurrentDepartment, [LegalAddress]=@LegalAddress, [TaxpayerIdNumber]=@TaxpayerIdNumber, [AccountingReasonCode]=@AccountingReasonCode, [Company]=@Company, [BusinessClassificationCode]=@BusinessClassificationCode, [Bank]=@Bank, [SettlementAccount]=@SettlementAccount, [Bik]=@Bik, [CorrespondentAccount]=@CorrespondentAccount, [CookWorkPlaceId]=@CookWorkPlaceId, [PublicExternalDataString]=@PublicExternalDataString, [FfdAgentType]=@FfdAgentType, [ExternalPin]=@ExternalPin, [Snils]=@Snils WHERE [Id]=@Id";
      command.Parameters.Clear();
      command.AddParameter("Id", user.Id);
      command.AddParameter("Revision", user.Revision);
      command.AddParameter("Deleted", user.Deleted);
      command.AddParameter("IsAdmin", user.IsAdmin);
      command.AddParameter("NameValue", user.NameValue ?? (Object) DBNull.Value);
      command.AddParameter("NameResourceId", user.NameResourceId ?? (Object) DBNull.Value);
      command.AddParameter("FirstName", user.FirstName ?? (Object) DBNull.Value);
      command.AddParameter("MiddleName", user.MiddleName ?? (Object) DBNull.Value);
      command.AddParameter("LastName", user.LastName ?? (Object) DBNull.Value);
      command.AddParameter("Pin", user.Pin ?? (Object) DBNull.Value);
      command.AddParameter("Code", user.Code ?? (Object) DBNull.Value);
      command.AddParameter("CellPhone", user.CellPhone ?? (Object) DBNull.Value);
      command.AddParameter("Email", user.Email ?? (Object) DBNull.Value);
      command.AddParameter("DeactivationDate", user.DeactivationDate ?? (Object) DBNull.Value);
      command.AddParameter("ActivationDate", user.ActivationDate ?? (Object) DBNull.Value);
      command.AddParameter("Type", (Int32) user.Type);
      command.AddParameter("IsSystem", user.IsSystem);
      command.AddParameter("SupportUser", user.SupportUser);
      command.AddParameter("PasswordExpirationDate", user.PasswordExpirationDate ?? (Object) DBNull.Value);
      command.AddParameter("MainRoleId", ((Brarovo.Framework.Data.IWithId<Guid>) user.MainRole)?.Id ?? (Object) DBNull.Value);
      command.AddParameter("DontAllowOperationsWithoutCard", user.DontAllowOperationsWithoutCard);
      command.AddParameter("PriceCategoryId", ((Brarovo.Framework.Data.IWithId<Guid>) user.PriceCategory)?.Id ?? (Object) DBNull.Value);
      command.AddParameter("OnlyForPlugins", user.OnlyForPlugins);
      command.AddParameter("CardSlip", user.NonSubstitutedCard);
      command.AddParameter("AssignedToCurrentDepartment", user.AssignedToCurrentDepartment);
      command.AddParameter("LegalAddress", user.LegalAddress ?? (Object) DBNull.Value);
      command.AddParameter("TaxpayerIdNumber", user.TaxpayerIdNumber ?? (Object) DBNull.Value);
      command.AddParameter("AccountingReasonCode", user.AccountingReasonCode ?? (Object) DBNull.Value);
      command.AddParameter("Company", user.Company ?? (Object) DBNull.Value);
      command.AddParameter("BusinessClassificationCode", user.BusinessClassificationCode ?? (Object) DBNull.Value);
      command.AddParameter("Bank", user.Bank ?? (Object) DBNull.Value);
      command.AddParameter("SettlementAccount", user.SettlementAccount ?? (Object) DBNull.Value);
      command.AddParameter("Bik", user.Bik ?? (Object) DBNull.Value);
      command.AddParameter("CorrespondentAccount", user.CorrespondentAccount ?? (Object) DBNull.Value);
      command.AddParameter("CookWorkPlaceId", ((Brarovo.Framework.Data.IWithId<Guid>) user.CookWorkPlace)?.Id ?? (Object) DBNull.Value);
      command.AddParameter("PublicExternalDataString", user.PublicExternalDataString ?? (Object) DBNull.Value);
      command.AddParameter("FfdAgentType", CashServerMappingSchema.Instance.ConvertParameterValue(user.FfdAgentType, typeof(Brarovo.Data.FfdAgentType)));
      command.AddParameter("ExternalPin", user.ExternalPin ?? (Object) DBNull.Value);
      command.AddParameter("Snils", user.Snils ?? (Object) DBNull.Value);
      // The returned row count decides the path in UpdateOrInsertAndDelete: 1 means the row
      // existed and was updated.
      return command.ExecuteNonQueryChecked();
    }

    /********** Updating or inserting **********/

    internal static void UpdateOrInsert(User user, IDbTransaction transaction)
    {
      if (user == null)
      {
        throw new ArgumentNullException("user");
      }

      // Wraps the single user in a one-element array so it takes the same batch path.
      UpdateOrInsert(new[] { user }, transaction);
    }

    internal static void UpdateOrInsert(IReadOnlyCollection<User> users, IDbTransaction transaction)
    {
      // An empty id array makes the delete loop do nothing, and onUpdate stays null, so this is a
      // plain update-or-insert with no callback.
      UpdateOrInsertAndDelete(users, new Guid[0], transaction);
    }

    /// <summary>
    /// Writes every user and then deletes every listed id, all through one command bound to the
    /// given transaction; committing or rolling back is left to the caller. Example: with users A
    /// (already stored) and B (new) and idsToDelete {C}, Update(A) returns 1 and onUpdate(A) runs.
    /// Update(B) returns 0, so Insert(B) follows. Finally DELETE runs for C.
    /// </summary>
    internal static void UpdateOrInsertAndDelete(
      IReadOnlyCollection<User> users,
      IReadOnlyCollection<Guid> idsToDelete,
      IDbTransaction transaction,
      Action<User> onUpdate = null)
    {
      if (users == null)
      {
        throw new ArgumentNullException("users");
      }
      if (idsToDelete == null)
      {
        throw new ArgumentNullException("idsToDelete");
      }
      if (transaction == null)
      {
        throw new ArgumentNullException("transaction");
      }

      // The command is created on the transaction's own connection and bound to the transaction
      // before any statement runs, so every statement in this method shares it.
      using (IDbCommand updateAndInsertCommand = transaction.Connection.CreateCommand())
      {
        updateAndInsertCommand.Transaction = transaction;
        foreach (User user in users)
        {
          // Any count other than 1, including 0 when no row has this Id, leads to an insert.
          // onUpdate is called only for users that were updated, never for inserted ones.
          if (Update(user, updateAndInsertCommand) == 1)
          {
            if (onUpdate != null)
            {
              onUpdate(user);
            }
          }
          else
          {
            Insert(user, updateAndInsertCommand);
          }
        }

        // Deletes run after all updates and inserts, so an id that appears both among the users
        // and in idsToDelete ends up removed. A repeated id in the list runs DELETE again on a row
        // that is already gone.
        foreach (Guid id in idsToDelete)
        {
          // The text and parameters are reset on each pass because the command still holds the
          // last Update or Insert statement; the Guid is then bound as @Id.
          updateAndInsertCommand.CommandText = "DELETE FROM [Users] WHERE [Id]=@Id";
          updateAndInsertCommand.Parameters.Clear();
          updateAndInsertCommand.AddParameter("Id", id);
          updateAndInsertCommand.ExecuteNonQueryChecked();
        }
      }
    }
  }
}
