/*
 * Maps rows of the Users table to and from DeletedUser entities over plain ADO.NET, using
 * hand-written SQL and parameters. Reading goes in a fixed order: a SELECT runs,
 * EnsureColumnIndices caches the column ordinals from the first reader it sees, and Read then
 * turns each row into an entity through the deserialization context. The ordinal cache is a static
 * shared by every caller, so Read fails if nothing has filled it. Writing binds each entity
 * property to a named parameter, turning null values into DBNull and entity references into their
 * Id. UpdateOrInsertAndDelete chains Update, Insert and DELETE on one command inside the caller's
 * transaction.
 */
using System;
using System.Data;
using System.Collections.Generic;

using Brarovo.Data;
using Brarovo.CashServer.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.CashServer.Services.Data;


using DeletedUser = Brarovo.CashServer.Data.User;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	/// <summary>
	/// Holds no per-call state except the static ordinal cache, which every read path and every
	/// caller of ColumnIndices shares.
	/// </summary>
	internal static class UserHelpers
	{
		/// <summary>
		/// The SQL strings below write the table name literally as [Users] and do not use this
		/// constant, so renaming the table means editing both.
		/// </summary>
		public const string TableName = "Users";

		public const string PkIndexName = "PK_Users";

		/// <summary>
		/// Resolves each column's ordinal once by name, so Read can use integer lookups for every
		/// row. A few members differ from their column names: MainRole maps to MainRoleId,
		/// PriceCategory to PriceCategoryId, NonSubstitutedCard to CardSlip and CookWorkPlace to
		/// CookWorkPlaceId.
		/// </summary>
		internal class ColumnIndicesContainer
		{
			public readonly int Id;
			public readonly int Revision;
			public readonly int Deleted;
			public readonly int IsAdmin;
			public readonly int NameValue;
			public readonly int NameResourceId;
			public readonly int FirstName;
			public readonly int MiddleName;
			public readonly int LastName;
			public readonly int Pin;
			public readonly int Code;
			public readonly int CellPhone;
			public readonly int Email;
			public readonly int DeactivationDate;
			public readonly int ActivationDate;
			public readonly int Type;
			public readonly int IsSystem;
			public readonly int MainRole;
			public readonly int DontAllowOperationsWithoutCard;
			public readonly int PriceCategory;
			public readonly int OnlyForPlugins;
			public readonly int NonSubstitutedCard;
			public readonly int AssignedToCurrentDepartment;
			public readonly int LegalAddress;
			public readonly int TaxpayerIdNumber;
			public readonly int AccountingReasonCode;
			public readonly int Company;
			public readonly int BusinessClassificationCode;
			public readonly int Bank;
			public readonly int SettlementAccount;
			public readonly int Bik;
			public readonly int CorrespondentAccount;
			public readonly int CookWorkPlace;
			public readonly int PublicExternalDataString;
			public readonly int FfdAgentType;
			public readonly int ExternalPin;
			public readonly int Snils;

			/// <summary>
			/// IDataRecord.GetOrdinal throws when a name is not among the reader's columns, so a
			/// result set that lacks any of these columns fails here, before any row is mapped.
			/// </summary>
			public ColumnIndicesContainer(IDataRecord record)
			{
				Id = record.GetOrdinal("Id");
				Revision = record.GetOrdinal("Revision");
				Deleted = record.GetOrdinal("Deleted");
				IsAdmin = record.GetOrdinal("IsAdmin");
				NameValue = record.GetOrdinal("NameValue");
				NameResourceId = record.GetOrdinal("NameResourceId");
				FirstName = record.GetOrdinal("FirstName");
				MiddleName = record.GetOrdinal("MiddleName");
				LastName = record.GetOrdinal("LastName");
				Pin = record.GetOrdinal("Pin");
				Code = record.GetOrdinal("Code");
				CellPhone = record.GetOrdinal("CellPhone");
				Email = record.GetOrdinal("Email");
				DeactivationDate = record.GetOrdinal("DeactivationDate");
				ActivationDate = record.GetOrdinal("ActivationDate");
				Type = record.GetOrdinal("Type");
				IsSystem = record.GetOrdinal("IsSystem");
				MainRole = record.GetOrdinal("MainRoleId");
				DontAllowOperationsWithoutCard = record.GetOrdinal("DontAllowOperationsWithoutCard");
				PriceCategory = record.GetOrdinal("PriceCategoryId");
				OnlyForPlugins = record.GetOrdinal("OnlyForPlugins");
				NonSubstitutedCard = record.GetOrdinal("CardSlip");
				AssignedToCurrentDepartment = record.GetOrdinal("AssignedToCurrentDepartment");
				LegalAddress = record.GetOrdinal("LegalAddress");
				TaxpayerIdNumber = record.GetOrdinal("TaxpayerIdNumber");
				AccountingReasonCode = record.GetOrdinal("AccountingReasonCode");
				Company = record.GetOrdinal("Company");
				BusinessClassificationCode = record.GetOrdinal("BusinessClassificationCode");
				Bank = record.GetOrdinal("Bank");
				SettlementAccount = record.GetOrdinal("SettlementAccount");
				Bik = record.GetOrdinal("Bik");
				CorrespondentAccount = record.GetOrdinal("CorrespondentAccount");
				CookWorkPlace = record.GetOrdinal("CookWorkPlaceId");
				PublicExternalDataString = record.GetOrdinal("PublicExternalDataString");
				FfdAgentType = record.GetOrdinal("FfdAgentType");
				ExternalPin = record.GetOrdinal("ExternalPin");
				Snils = record.GetOrdinal("Snils");
			}
		}

		/// <summary>
		/// Filled at most once and never reset. Every later reader is assumed to have the same
		/// column layout as the first one. That holds while every query here is SELECT * on Users,
		/// but a query with a different column list or order would make Read pick the wrong
		/// columns.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;

		/// <summary>
		/// Throws instead of returning null, so calling Read directly without first running
		/// EnsureColumnIndices on a reader fails with a clear message rather than a
		/// NullReferenceException.
		/// </summary>
		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				if (columnIndices == null)
					throw new InvalidOperationException("Column indices for User haven't been initialized yet.");
				return columnIndices;
			}
		}

		/// <summary>
		/// The first caller's record fixes the ordinals. Later calls return at once, so the cost of
		/// GetOrdinal is paid only once per process.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord record)
		{
			if (columnIndices != null)
				return;
			columnIndices = new ColumnIndicesContainer(record);
		}

		/// <summary>
		/// Maps the reader's current row. The caller must already have called Read() on the reader
		/// and filled the ordinal cache. The id goes to the context first so the entity is created
		/// as a root keyed by that id, and then each property is set from its column.
		/// </summary>
		public static DeletedUser Read(IDataRecord record, IDeserializationContext deserializationContext)
		{
			if (record == null)
				throw new ArgumentNullException("record");
			if (deserializationContext == null)
				throw new ArgumentNullException("deserializationContext");

			var id = record.GetGuid(ColumnIndices.Id);
			var deserialized = deserializationContext.CreateRootEntity<DeletedUser>(id, typeof(DeletedUser));
			// Id is set from the column again after CreateRootEntity, so the property holds the
			// row's value whatever that factory did with the id.
			deserialized.Id = record.GetGuid(ColumnIndices.Id);
			// Revision, Deleted, IsAdmin, Type, IsSystem, DontAllowOperationsWithoutCard,
			// OnlyForPlugins, CardSlip and AssignedToCurrentDepartment are read without an
			// IsDBNull check. These columns are expected to be non-null, and the typed getters do
			// not return null for DBNull.
			deserialized.Revision = record.GetInt32(ColumnIndices.Revision);
			deserialized.Deleted = record.GetBoolean(ColumnIndices.Deleted);
			deserialized.IsAdmin = record.GetBoolean(ColumnIndices.IsAdmin);
			// Nullable text columns follow one pattern: DBNull becomes a null string, and any
			// other value is read with GetString.
			deserialized.NameValue = record.IsDBNull(ColumnIndices.NameValue) ? null : record.GetString(ColumnIndices.NameValue);
			deserialized.NameResourceId = record.IsDBNull(ColumnIndices.NameResourceId) ? null : record.GetString(ColumnIndices.NameResourceId);
			deserialized.FirstName = record.IsDBNull(ColumnIndices.FirstName) ? null : record.GetString(ColumnIndices.FirstName);
			deserialized.MiddleName = record.IsDBNull(ColumnIndices.MiddleName) ? null : record.GetString(ColumnIndices.MiddleName);
			deserialized.LastName = record.IsDBNull(ColumnIndices.LastName) ? null : record.GetString(ColumnIndices.LastName);
			deserialized.Pin = record.IsDBNull(ColumnIndices.Pin) ? null : record.GetString(ColumnIndices.Pin);
			deserialized.Code = record.IsDBNull(ColumnIndices.Code) ? null : record.GetString(ColumnIndices.Code);
			deserialized.CellPhone = record.IsDBNull(ColumnIndices.CellPhone) ? null : record.GetString(ColumnIndices.CellPhone);
			deserialized.Email = record.IsDBNull(ColumnIndices.Email) ? null : record.GetString(ColumnIndices.Email);
			deserialized.DeactivationDate = record.IsDBNull(ColumnIndices.DeactivationDate) ? null : record.GetDateTime(ColumnIndices.DeactivationDate);
			deserialized.ActivationDate = record.IsDBNull(ColumnIndices.ActivationDate) ? null : record.GetDateTime(ColumnIndices.ActivationDate);
			// The stored integer is cast straight to UserType, which is the inverse of the (int)
			// cast in Insert and Update. A number with no named member still casts without error.
			deserialized.Type = (Brarovo.Data.UserType) record.GetInt32(ColumnIndices.Type);
			deserialized.IsSystem = record.GetBoolean(ColumnIndices.IsSystem);
			// Reference columns store only a Guid. The mapping schema turns it into an IRole
			// through the same deserialization context, and a NULL column gives a null reference.
			deserialized.MainRole = record.IsDBNull(ColumnIndices.MainRole) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IRole>(record.GetGuid(ColumnIndices.MainRole), deserializationContext);
			deserialized.DontAllowOperationsWithoutCard = record.GetBoolean(ColumnIndices.DontAllowOperationsWithoutCard);
			deserialized.PriceCategory = record.IsDBNull(ColumnIndices.PriceCategory) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IClientPriceCategory>(record.GetGuid(ColumnIndices.PriceCategory), deserializationContext);
			deserialized.OnlyForPlugins = record.GetBoolean(ColumnIndices.OnlyForPlugins);
			// CardSlip has no IsDBNull check, matching Insert and Update, which bind
			// NonSubstitutedCard without a DBNull fallback.
			deserialized.NonSubstitutedCard = record.GetString(ColumnIndices.NonSubstitutedCard);
			deserialized.AssignedToCurrentDepartment = record.GetBoolean(ColumnIndices.AssignedToCurrentDepartment);
			deserialized.LegalAddress = record.IsDBNull(ColumnIndices.LegalAddress) ? null : record.GetString(ColumnIndices.LegalAddress);
			deserialized.TaxpayerIdNumber = record.IsDBNull(ColumnIndices.TaxpayerIdNumber) ? null : record.GetString(ColumnIndices.TaxpayerIdNumber);
			deserialized.AccountingReasonCode = record.IsDBNull(ColumnIndices.AccountingReasonCode) ? null : record.GetString(ColumnIndices.AccountingReasonCode);
			deserialized.Company = record.IsDBNull(ColumnIndices.Company) ? null : record.GetString(ColumnIndices.Company);
			deserialized.BusinessClassificationCode = record.IsDBNull(ColumnIndices.BusinessClassificationCode) ? null : record.GetString(ColumnIndices.BusinessClassificationCode);
			deserialized.Bank = record.IsDBNull(ColumnIndices.Bank) ? null : record.GetString(ColumnIndices.Bank);
			deserialized.SettlementAccount = record.IsDBNull(ColumnIndices.SettlementAccount) ? null : record.GetString(ColumnIndices.SettlementAccount);
			deserialized.Bik = record.IsDBNull(ColumnIndices.Bik) ? null : record.GetString(ColumnIndices.Bik);
			deserialized.CorrespondentAccount = record.IsDBNull(ColumnIndices.CorrespondentAccount) ? null : record.GetString(ColumnIndices.CorrespondentAccount);
			deserialized.CookWorkPlace = record.IsDBNull(ColumnIndices.CookWorkPlace) ? null : CashServerMappingSchema.Instance.ConvertChangeType<ICookingPlaceType>(record.GetGuid(ColumnIndices.CookWorkPlace), deserializationContext);
			deserialized.PublicExternalDataString = record.IsDBNull(ColumnIndices.PublicExternalDataString) ? null : record.GetString(ColumnIndices.PublicExternalDataString);
			// FfdAgentType is read as a raw object and converted by the mapping schema rather than
			// cast. This mirrors ConvertParameterValue on the write side, so the stored form is
			// whatever that schema produces.
			deserialized.FfdAgentType = record.IsDBNull(ColumnIndices.FfdAgentType) ? null : (FfdAgentType)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.FfdAgentType), typeof(FfdAgentType));
			deserialized.ExternalPin = record.IsDBNull(ColumnIndices.ExternalPin) ? null : record.GetString(ColumnIndices.ExternalPin);
			deserialized.Snils = record.IsDBNull(ColumnIndices.Snils) ? null : record.GetString(ColumnIndices.Snils);
			
			// The context is told about the finished entity before the entity's own
			// AfterDeserialization hook runs. Both run only after every property is set.
			deserializationContext.OnDeserialized(deserialized);
			deserialized.AfterDeserialization();
			return deserialized;
		}

		/// <summary>
		/// Creates its own command and disposes it when the shared overload returns. The list is
		/// fully built by then, so nothing depends on the command afterwards.
		/// </summary>
		public static IReadOnlyList<DeletedUser> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
		{
			if (connection == null)
				throw new ArgumentNullException("connection");
			if (deserializationContext == null)
				throw new ArgumentNullException("deserializationContext");
			using (var command = connection.CreateCommand())
				return ReadAll(command, deserializationContext);
		}

		/// <summary>
		/// Sets its own SQL on a command that may be reused. Setting Transaction to null makes the
		/// SELECT run outside any transaction the command carried before. Existing parameters are
		/// left as they are, and the query text references none.
		/// </summary>
		public static IReadOnlyList<DeletedUser> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
		{
			if (command == null)
				throw new ArgumentNullException("command");
			if (deserializationContext == null)
				throw new ArgumentNullException("deserializationContext");
			command.Transaction = null;
			command.CommandText = @"SELECT * FROM [Users]";
			var result = new List<DeletedUser>();
			// Rows are mapped while the reader is open and collected into the list, so the
			// returned list stays valid after the reader is disposed. An empty table gives an
			// empty list, not null.
			using (var reader = command.ExecuteReader())
			{
				// Must come before the first Read call on any row, because Read looks up
				// ColumnIndices, which throws until the cache is filled.
				EnsureColumnIndices(reader);
				while (reader.Read())
					result.Add(Read(reader, deserializationContext));
			}
			return result;
		}

		/// <summary>
		/// Looks up one user by primary key on a new command. It returns null when no row matches,
		/// and otherwise maps only the first row the reader returns.
		/// </summary>
		public static DeletedUser ReadOrDefault(IDbConnection connection, Guid id, IDeserializationContext deserializationContext)
		{
			if (connection == null)
				throw new ArgumentNullException("connection");
			if (deserializationContext == null)
				throw new ArgumentNullException("deserializationContext");
			using (var command = connection.CreateCommand())
			{
				command.CommandText = @"SELECT * FROM [Users] WHERE [Id]=@Id";
				// The id is passed as a parameter, so the Guid is never formatted into the SQL
				// text.
				command.AddParameter("Id", id);
				command.Transaction = null;
				using (var reader = command.ExecuteReader())
				{
					EnsureColumnIndices(reader);
					return reader.Read() 
						? Read(reader, deserializationContext)
						: null;
				}
			}
		}

		public static DeletedUser ReadOrDefault(IDbCommand command, Guid id, IDeserializationContext deserializationContext)
		{
			if (command == null)
				throw new ArgumentNullException("command");
			if (deserializationContext == null)
				throw new ArgumentNullException("deserializationContext");
			command.CommandText = @"SELECT * FROM [Users] WHERE [Id]=@Id";
			command.Parameters.Clear();
			command.AddParameter("Id", id);
			command.Transaction = null;
			using (var reader = command.ExecuteReader())
			{
				EnsureColumnIndices(reader);
				return reader.Read()
					? Read(reader, deserializationContext)
					: null;
			}
		}

		/// <summary>
		/// Writes every column of one user. Clearing parameters makes the command reusable after
		/// Update or another Insert. The return value is the affected-row count from
		/// ExecuteNonQueryChecked.
		/// </summary>
		public static int Insert(DeletedUser user, IDbCommand command)
		{
			if (user == null)
				throw new ArgumentNullException("user");
			if (command == null)
				throw new ArgumentNullException("command");

			command.CommandText = @"INSERT INTO [Users] ([Id], [Revision], [Deleted], [IsAdmin], [NameValue], [NameResourceId], [FirstName], [MiddleName], [LastName], [Pin], [Code], [CellPhone], [Email], [DeactivationDate], [ActivationDate], [Type], [IsSystem], [MainRoleId], [DontAllowOperationsWithoutCard], [PriceCategoryId], [OnlyForPlugins], [CardSlip], [AssignedToCurrentDepartment], [LegalAddress], [TaxpayerIdNumber], [AccountingReasonCode], [Company], [BusinessClassificationCode], [Bank], [SettlementAccount], [Bik], [CorrespondentAccount], [CookWorkPlaceId], [PublicExternalDataString], [FfdAgentType], [ExternalPin], [Snils]) VALUES (@Id, @Revision, @Deleted, @IsAdmin, @NameValue, @NameResourceId, @FirstName, @MiddleName, @LastName, @Pin, @Code, @CellPhone, @Email, @DeactivationDate, @ActivationDate, @Type, @IsSystem, @MainRoleId, @DontAllowOperationsWithoutCard, @PriceCategoryId, @OnlyForPlugins, @CardSlip, @AssignedToCurrentDepartment, @LegalAddress, @TaxpayerIdNumber, @AccountingReasonCode, @Company, @BusinessClassificationCode, @Bank, @SettlementAccount, @Bik, @CorrespondentAccount, @CookWorkPlaceId, @PublicExternalDataString, @FfdAgentType, @ExternalPin, @Snils)";
			command.Parameters.Clear();
			command.AddParameter("Id", user.Id);
			command.AddParameter("Revision", user.Revision);
			command.AddParameter("Deleted", user.Deleted);
			command.AddParameter("IsAdmin", user.IsAdmin);
			// Each nullable string is bound as DBNull.Value when null, so the parameter still
			// exists and the @Name placeholder in the SQL always has a value.
			if (user.NameValue != null)
				command.AddParameter("NameValue", user.NameValue);
			else
				command.AddParameter("NameValue", DBNull.Value);
			if (user.NameResourceId != null)
				command.AddParameter("NameResourceId", user.NameResourceId);
			else
				command.AddParameter("NameResourceId", DBNull.Value);
			if (user.FirstName != null)
				command.AddParameter("FirstName", user.FirstName);
			else
				command.AddParameter("FirstName", DBNull.Value);
			if (user.MiddleName != null)
				command.AddParameter("MiddleName", user.MiddleName);
			else
				command.AddParameter("MiddleName", DBNull.Value);
			if (user.LastName != null)
				command.AddParameter("LastName", user.LastName);
			else
				command.AddParameter("LastName", DBNull.Value);
			if (user.Pin != null)
				command.AddParameter("Pin", user.Pin);
			else
				command.AddParameter("Pin", DBNull.Value);
			if (user.Code != null)
				command.AddParameter("Code", user.Code);
			else
				command.AddParameter("Code", DBNull.Value);
			if (user.CellPhone != null)
				command.AddParameter("CellPhone", user.CellPhone);
			else
				command.AddParameter("CellPhone", DBNull.Value);
			if (user.Email != null)
				command.AddParameter("Email", user.Email);
			else
				command.AddParameter("Email", DBNull.Value);
			// Nullable dates bind their underlying DateTime through .Value, and DBNull when
			// absent, mirroring the IsDBNull checks in Read.
			if (user.DeactivationDate != null)
				command.AddParameter("DeactivationDate", user.DeactivationDate.Value);
			else
				command.AddParameter("DeactivationDate", DBNull.Value);
			if (user.ActivationDate != null)
				command.AddParameter("ActivationDate", user.ActivationDate.Value);
			else
				command.AddParameter("ActivationDate", DBNull.Value);
			// Stored as the enum's integer value, which Read casts back to UserType.
			command.AddParameter("Type", (int) user.Type);
			command.AddParameter("IsSystem", user.IsSystem);
			// Only the referenced entity's Id is stored. Read rebuilds the reference from that
			// Guid through the mapping schema.
			if (user.MainRole != null)
				command.AddParameter("MainRoleId", user.MainRole.Id);
			else
				command.AddParameter("MainRoleId", DBNull.Value);
			command.AddParameter("DontAllowOperationsWithoutCard", user.DontAllowOperationsWithoutCard);
			if (user.PriceCategory != null)
				command.AddParameter("PriceCategoryId", user.PriceCategory.Id);
			else
				command.AddParameter("PriceCategoryId", DBNull.Value);
			command.AddParameter("OnlyForPlugins", user.OnlyForPlugins);
			// Bound as-is with no DBNull fallback, unlike the other strings, which is consistent
			// with Read treating CardSlip as non-null.
			command.AddParameter("CardSlip", user.NonSubstitutedCard);
			command.AddParameter("AssignedToCurrentDepartment", user.AssignedToCurrentDepartment);
			if (user.LegalAddress != null)
				command.AddParameter("LegalAddress", user.LegalAddress);
			else
				command.AddParameter("LegalAddress", DBNull.Value);
			if (user.TaxpayerIdNumber != null)
				command.AddParameter("TaxpayerIdNumber", user.TaxpayerIdNumber);
			else
				command.AddParameter("TaxpayerIdNumber", DBNull.Value);
			if (user.AccountingReasonCode != null)
				command.AddParameter("AccountingReasonCode", user.AccountingReasonCode);
			else
				command.AddParameter("AccountingReasonCode", DBNull.Value);
			if (user.Company != null)
				command.AddParameter("Company", user.Company);
			else
				command.AddParameter("Company", DBNull.Value);
			if (user.BusinessClassificationCode != null)
				command.AddParameter("BusinessClassificationCode", user.BusinessClassificationCode);
			else
				command.AddParameter("BusinessClassificationCode", DBNull.Value);
			if (user.Bank != null)
				command.AddParameter("Bank", user.Bank);
			else
				command.AddParameter("Bank", DBNull.Value);
			if (user.SettlementAccount != null)
				command.AddParameter("SettlementAccount", user.SettlementAccount);
			else
				command.AddParameter("SettlementAccount", DBNull.Value);
			if (user.Bik != null)
				command.AddParameter("Bik", user.Bik);
			else
				command.AddParameter("Bik", DBNull.Value);
			if (user.CorrespondentAccount != null)
				command.AddParameter("CorrespondentAccount", user.CorrespondentAccount);
			else
				command.AddParameter("CorrespondentAccount", DBNull.Value);
			if (user.CookWorkPlace != null)
				command.AddParameter("CookWorkPlaceId", user.CookWorkPlace.Id);
			else
				command.AddParameter("CookWorkPlaceId", DBNull.Value);
			if (user.PublicExternalDataString != null)
				command.AddParameter("PublicExternalDataString", user.PublicExternalDataString);
			else
				command.AddParameter("PublicExternalDataString", DBNull.Value);
			// Converted through the mapping schema for both null and non-null values, so how a
			// missing FfdAgentType is stored is decided there, not by a DBNull branch here.
			command.AddParameter("FfdAgentType", CashServerMappingSchema.Instance.ConvertParameterValue(user.FfdAgentType, typeof(Brarovo.Data.FfdAgentType)));
			if (user.ExternalPin != null)
				command.AddParameter("ExternalPin", user.ExternalPin);
			else
				command.AddParameter("ExternalPin", DBNull.Value);
			if (user.Snils != null)
				command.AddParameter("Snils", user.Snils);
			else
				command.AddParameter("Snils", DBNull.Value);
			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Binds the same values as Insert, with Id used only in the WHERE clause, so the key
		/// itself is never changed. The returned row count tells callers whether a row with that Id
		/// existed. For example, it is 1 for an existing user and 0 for a new one.
		/// </summary>
		public static int Update(DeletedUser user, IDbCommand command)
		{
			if (user == null)
				throw new ArgumentNullException("user");
			if (command == null)
				throw new ArgumentNullException("command");

			command.CommandText = @"UPDATE [Users] SET [Revision]=@Revision, [Deleted]=@Deleted, [IsAdmin]=@IsAdmin, [NameValue]=@NameValue, [NameResourceId]=@NameResourceId, [FirstName]=@FirstName, [MiddleName]=@MiddleName, [LastName]=@LastName, [Pin]=@Pin, [Code]=@Code, [CellPhone]=@CellPhone, [Email]=@Email, [DeactivationDate]=@DeactivationDate, [ActivationDate]=@ActivationDate, [Type]=@Type, [IsSystem]=@IsSystem, [MainRoleId]=@MainRoleId, [DontAllowOperationsWithoutCard]=@DontAllowOperationsWithoutCard, [PriceCategoryId]=@PriceCategoryId, [OnlyForPlugins]=@OnlyForPlugins, [CardSlip]=@CardSlip, [AssignedToCurrentDepartment]=@AssignedToCurrentDepartment, [LegalAddress]=@LegalAddress, [TaxpayerIdNumber]=@TaxpayerIdNumber, [AccountingReasonCode]=@AccountingReasonCode, [Company]=@Company, [BusinessClassificationCode]=@BusinessClassificationCode, [Bank]=@Bank, [SettlementAccount]=@SettlementAccount, [Bik]=@Bik, [CorrespondentAccount]=@CorrespondentAccount, [CookWorkPlaceId]=@CookWorkPlaceId, [PublicExternalDataString]=@PublicExternalDataString, [FfdAgentType]=@FfdAgentType, [ExternalPin]=@ExternalPin, [Snils]=@Snils WHERE [Id]=@Id";
			command.Parameters.Clear();
			// Id is bound like the other values, and clearing the parameters first means nothing
			// left over from a prior Insert or DELETE on the same command remains.
			command.AddParameter("Id", user.Id);
			command.AddParameter("Revision", user.Revision);
			command.AddParameter("Deleted", user.Deleted);
			command.AddParameter("IsAdmin", user.IsAdmin);
			if (user.NameValue != null)
				command.AddParameter("NameValue", user.NameValue);
			else
				command.AddParameter("NameValue", DBNull.Value);
			if (user.NameResourceId != null)
				command.AddParameter("NameResourceId", user.NameResourceId);
			else
				command.AddParameter("NameResourceId", DBNull.Value);
			if (user.FirstName != null)
				command.AddParameter("FirstName", user.FirstName);
			else
				command.AddParameter("FirstName", DBNull.Value);
			if (user.MiddleName != null)
				command.AddParameter("MiddleName", user.MiddleName);
			else
				command.AddParameter("MiddleName", DBNull.Value);
			if (user.LastName != null)
				command.AddParameter("LastName", user.LastName);
			else
				command.AddParameter("LastName", DBNull.Value);
			if (user.Pin != null)
				command.AddParameter("Pin", user.Pin);
			else
				command.AddParameter("Pin", DBNull.Value);
			if (user.Code != null)
				command.AddParameter("Code", user.Code);
			else
				command.AddParameter("Code", DBNull.Value);
			if (user.CellPhone != null)
				command.AddParameter("CellPhone", user.CellPhone);
			else
				command.AddParameter("CellPhone", DBNull.Value);
			if (user.Email != null)
				command.AddParameter("Email", user.Email);
			else
				command.AddParameter("Email", DBNull.Value);
			if (user.DeactivationDate != null)
				command.AddParameter("DeactivationDate", user.DeactivationDate.Value);
			else
				command.AddParameter("DeactivationDate", DBNull.Value);
			if (user.ActivationDate != null)
				command.AddParameter("ActivationDate", user.ActivationDate.Value);
			else
				command.AddParameter("ActivationDate", DBNull.Value);
			// Same int cast as Insert, and Read reverses it with a cast back to UserType.
			command.AddParameter("Type", (int) user.Type);
			command.AddParameter("IsSystem", user.IsSystem);
			if (user.MainRole != null)
				command.AddParameter("MainRoleId", user.MainRole.Id);
			else
				command.AddParameter("MainRoleId", DBNull.Value);
			command.AddParameter("DontAllowOperationsWithoutCard", user.DontAllowOperationsWithoutCard);
			if (user.PriceCategory != null)
				command.AddParameter("PriceCategoryId", user.PriceCategory.Id);
			else
				command.AddParameter("PriceCategoryId", DBNull.Value);
			command.AddParameter("OnlyForPlugins", user.OnlyForPlugins);
			// CardSlip again binds without a null fallback, matching Insert, so both writers store
			// NonSubstitutedCard the same way.
			command.AddParameter("CardSlip", user.NonSubstitutedCard);
			command.AddParameter("AssignedToCurrentDepartment", user.AssignedToCurrentDepartment);
			if (user.LegalAddress != null)
				command.AddParameter("LegalAddress", user.LegalAddress);
			else
				command.AddParameter("LegalAddress", DBNull.Value);
			if (user.TaxpayerIdNumber != null)
				command.AddParameter("TaxpayerIdNumber", user.TaxpayerIdNumber);
			else
				command.AddParameter("TaxpayerIdNumber", DBNull.Value);
			if (user.AccountingReasonCode != null)
				command.AddParameter("AccountingReasonCode", user.AccountingReasonCode);
			else
				command.AddParameter("AccountingReasonCode", DBNull.Value);
			if (user.Company != null)
				command.AddParameter("Company", user.Company);
			else
				command.AddParameter("Company", DBNull.Value);
			if (user.BusinessClassificationCode != null)
				command.AddParameter("BusinessClassificationCode", user.BusinessClassificationCode);
			else
				command.AddParameter("BusinessClassificationCode", DBNull.Value);
			if (user.Bank != null)
				command.AddParameter("Bank", user.Bank);
			else
				command.AddParameter("Bank", DBNull.Value);
			if (user.SettlementAccount != null)
				command.AddParameter("SettlementAccount", user.SettlementAccount);
			else
				command.AddParameter("SettlementAccount", DBNull.Value);
			if (user.Bik != null)
				command.AddParameter("Bik", user.Bik);
			else
				command.AddParameter("Bik", DBNull.Value);
			if (user.CorrespondentAccount != null)
				command.AddParameter("CorrespondentAccount", user.CorrespondentAccount);
			else
				command.AddParameter("CorrespondentAccount", DBNull.Value);
			if (user.CookWorkPlace != null)
				command.AddParameter("CookWorkPlaceId", user.CookWorkPlace.Id);
			else
				command.AddParameter("CookWorkPlaceId", DBNull.Value);
			if (user.PublicExternalDataString != null)
				command.AddParameter("PublicExternalDataString", user.PublicExternalDataString);
			else
				command.AddParameter("PublicExternalDataString", DBNull.Value);
			// Uses the same schema conversion as Insert, so a user written by either path reads
			// back identically.
			command.AddParameter("FfdAgentType", CashServerMappingSchema.Instance.ConvertParameterValue(user.FfdAgentType, typeof(Brarovo.Data.FfdAgentType)));
			if (user.ExternalPin != null)
				command.AddParameter("ExternalPin", user.ExternalPin);
			else
				command.AddParameter("ExternalPin", DBNull.Value);
			if (user.Snils != null)
				command.AddParameter("Snils", user.Snils);
			else
				command.AddParameter("Snils", DBNull.Value);
			// A count of 1 is what UpdateOrInsertAndDelete treats as an existing row, and any
			// other count makes it insert instead.
			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Wraps the single user in a one-element array so the batch path does all the work. The
		/// null check here gives a clearer error than a null element inside the array would.
		/// </summary>
		public static void UpdateOrInsert(DeletedUser user, IDbTransaction transaction)
		{
			if (user == null)
				throw new ArgumentNullException("user");
			UpdateOrInsert(new[] {user}, transaction);
		}

		/// <summary>
		/// Batch upsert with an empty delete list, so no DELETE statements run and onUpdate is not
		/// supplied.
		/// </summary>
		public static void UpdateOrInsert(IReadOnlyCollection<DeletedUser> users, IDbTransaction transaction)
		{
			UpdateOrInsertAndDelete(users, Array.Empty<Guid>(), transaction);
		}

		/// <summary>
		/// Upserts every user, then deletes the given ids, all through one command in the caller's
		/// transaction. Committing or rolling back is left to the caller. Because deletes run last,
		/// an id present in both inputs ends up removed.
		/// </summary>
		public static void UpdateOrInsertAndDelete(IReadOnlyCollection<DeletedUser> users, IReadOnlyCollection<Guid> idsToDelete, IDbTransaction transaction, Action<DeletedUser> onUpdate = null)
		{
			if (users == null)
				throw new ArgumentNullException("users");
			if (idsToDelete == null)
				throw new ArgumentNullException("idsToDelete");
			if (transaction == null)
				throw new ArgumentNullException("transaction");
			// The command is created from the transaction's own connection, and its Transaction
			// property is assigned, so every statement below joins that transaction.
			using (var command = transaction.Connection.CreateCommand())
			{
				command.Transaction = transaction;
				// Update and Insert each reset CommandText and clear parameters, which is what
				// allows this single command to be reused across all users and deletes.
				foreach (var user in users)
				{
					// Update is tried first, and only a result of exactly 1 counts as an update.
					// For example, with user A in the table and user B absent, A's Update returns
					// 1 and onUpdate(A) runs, while B's returns 0 and B is inserted. onUpdate is
					// never called for inserted users.
					if (Update(user, command) == 1)
					{
						onUpdate?.Invoke(user);
					}
					else
					{
						Insert(user, command);
					}
				}
				// One DELETE runs per id, with the text and parameters reset each time. Its row
				// count is not examined here, so an id with no row is simply passed over unless
				// ExecuteNonQueryChecked itself reacts to a count of 0.
				foreach (var id in idsToDelete)
				{
					command.CommandText = @"DELETE FROM [Users] WHERE [Id]=@Id";
					command.Parameters.Clear();
					command.AddParameter("Id", id);
					command.ExecuteNonQueryChecked();
				}
			}
		}
	}
}
