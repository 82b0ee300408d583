/*
 * Maps rows of the Users table of a SQL Server Compact database to User entities and back, using
 * TableDirect commands and SqlCeResultSet. A static ColumnIndicesContainer, filled once by
 * EnsureColumnIndices from the first record seen, holds the column ordinals. Read, Insert and
 * Update all depend on it, so EnsureColumnIndices must run before any of them. ReadAll and
 * ReadOrDefault open read-only result sets and turn rows into entities through Read.
 * UpdateOrInsertAndDelete opens an updatable result set on the primary key index within a caller's
 * transaction. It seeks each entity's Id to pick Update or Insert, and then removes the rows whose
 * ids are listed for deletion.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using JetBrains.Annotations;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

// ReSharper disable once CheckNamespace
namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    /// <summary>
    /// Converts <see cref="IDataRecord"/> and <see cref="User"/> from and to each other using ADO.NET and <see cref="SqlCeResultSet"/>.
    /// </summary>
	internal static class UserHelpers
    {
        /// <summary>
        /// With CommandType.TableDirect the command text is this table name rather than SQL, so
        /// every command in this class opens the whole table.
        /// </summary>
        [NotNull] public const string TableName = "Users";
        /// <summary>
        /// Naming this index on a command lets SqlCeResultSet.Seek look rows up by Id;
        /// ReadOrDefault and UpdateOrInsertAndDelete depend on it.
        /// </summary>
        [NotNull] public const string PkIndexName = "PK_Users";

        /// <summary>
        /// Shared by every caller for the life of the process. It stays null until the first
        /// EnsureColumnIndices call and is never reset afterwards.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// This column indices are same for any columns of type <see cref="IDataRecord"/>, including objects returned by ADO.NET or <see cref="SqlCeResultSet"/>.
        /// For thread safety reasons you have to call method <see cref="EnsureColumnIndices"/> before getting it.
        /// </summary>
        /// <exception cref="InvalidOperationException">Column indices haven't been initialized yet.</exception>
        [NotNull] public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                // Any call to Read, Insert or Update made before EnsureColumnIndices ends here,
                // because each of them reads the ordinals through this property.
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for User haven't been initialized yet.");
                }
                return columnIndices;
            }
        }

        /// <summary>
        /// This method is thread-safe.
        /// <para>
        /// Supported types of resultSet:<br/>
        /// 1) <see cref="SqlCeResultSet"/>;<br/>
        /// 2) <see cref="SqlCeDataReader"/>;<br/>
        /// 3) <see cref="SqlCeUpdatableRecord"/>.
        /// </para>
        /// </summary>
        internal static void EnsureColumnIndices([NotNull] IDataRecord resultSet)
        {
            // After the first call this returns at once and ignores its argument. The ordinals of
            // the first record are then used for every later record, so all record sources must
            // expose the columns in the same order.
            if (columnIndices != null)
            {
                return;
            }
            // Each column is resolved by name only once here. Read and the writers then use plain
            // integer ordinals for every row.
            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        /// <summary>
        /// Reads one <see cref="IDataRecord"/> with <see cref="User"/> data.
        /// </summary>
        [NotNull] public static User Read([NotNull] IDataRecord record, [NotNull] IDeserializationContext deserializationContext)
        {
            if (record == null)
            {
                throw new ArgumentNullException("record");
            }
            if (deserializationContext == null)
            {
                throw new ArgumentNullException("deserializationContext");
            }

            // The Id is read first because the deserialization context needs it to create or look
            // up the root entity before any other property is filled.
            Guid id = record.GetGuid(ColumnIndices.Id);
            // The context, not this method, decides which User instance is returned for this Id.
            // The properties below are then written onto that instance.
            User user = deserializationContext.CreateRootEntity<User>(id, typeof(User));

            user.Id = record.GetGuid(ColumnIndices.Id);
            user.Revision = record.GetInt32(ColumnIndices.Revision);
            user.Deleted = record.GetBoolean(ColumnIndices.Deleted);
            user.IsAdmin = record.GetBoolean(ColumnIndices.IsAdmin);
            // Nullable string columns all follow this pattern: DBNull becomes a null reference, so
            // a value that Insert or Update wrote with SetDefault comes back here as null.
            user.NameValue = record.IsDBNull(ColumnIndices.NameValue) ? null : record.GetString(ColumnIndices.NameValue);
            user.NameResourceId = record.IsDBNull(ColumnIndices.NameResourceId) ? null : record.GetString(ColumnIndices.NameResourceId);
            user.FirstName = record.IsDBNull(ColumnIndices.FirstName) ? null : record.GetString(ColumnIndices.FirstName);
            user.MiddleName = record.IsDBNull(ColumnIndices.MiddleName) ? null : record.GetString(ColumnIndices.MiddleName);
            user.LastName = record.IsDBNull(ColumnIndices.LastName) ? null : record.GetString(ColumnIndices.LastName);
            user.Pin = record.IsDBNull(ColumnIndices.Pin) ? null : record.GetString(ColumnIndices.Pin);
            user.Code = record.IsDBNull(ColumnIndices.Code) ? null : record.GetString(ColumnIndices.Code);
            user.CellPhone = record.IsDBNull(ColumnIndices.CellPhone) ? null : record.GetString(ColumnIndices.CellPhone);
            // The cast to DateTime? is needed so that both branches of the conditional share one
            // type; DBNull becomes a DateTime? with no value.
            user.DeactivationDate = record.IsDBNull(ColumnIndices.DeactivationDate) ? (DateTime?) null : record.GetDateTime(ColumnIndices.DeactivationDate);
            user.ActivationDate = record.IsDBNull(ColumnIndices.ActivationDate) ? (DateTime?) null : record.GetDateTime(ColumnIndices.ActivationDate);
            // The stored integer is cast straight to the enum without a range check, so a stored 2
            // becomes (UserType)2 whether or not that member is defined.
            user.Type = (UserType) record.GetInt32(ColumnIndices.Type);
            user.IsSystem = record.GetBoolean(ColumnIndices.IsSystem);
            // Only the Guid of the related role is stored, in the MainRoleId column. The mapping
            // schema turns it into an IRole through the same deserialization context, so related
            // entities are resolved within that context.
            user.MainRole = record.IsDBNull(ColumnIndices.MainRole) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IRole>(record.GetGuid(ColumnIndices.MainRole), deserializationContext);
            user.DontAllowOperationsWithoutCard = record.GetBoolean(ColumnIndices.DontAllowOperationsWithoutCard);
            user.PriceCategory = record.IsDBNull(ColumnIndices.PriceCategory) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IClientPriceCategory>(record.GetGuid(ColumnIndices.PriceCategory), deserializationContext);
            user.OnlyForPlugins = record.GetBoolean(ColumnIndices.OnlyForPlugins);
            // This value is read without an IsDBNull check, unlike its neighbours, so the code
            // expects a value in the CardSlip column of every row.
            user.NonSubstitutedCard = record.GetString(ColumnIndices.NonSubstitutedCard);
            user.AssignedToCurrentDepartment = record.GetBoolean(ColumnIndices.AssignedToCurrentDepartment);
            user.LegalAddress = record.IsDBNull(ColumnIndices.LegalAddress) ? null : record.GetString(ColumnIndices.LegalAddress);
            user.TaxpayerIdNumber = record.IsDBNull(ColumnIndices.TaxpayerIdNumber) ? null : record.GetString(ColumnIndices.TaxpayerIdNumber);
            user.AccountingReasonCode = record.IsDBNull(ColumnIndices.AccountingReasonCode) ? null : record.GetString(ColumnIndices.AccountingReasonCode);
            user.Company = record.IsDBNull(ColumnIndices.Company) ? null : record.GetString(ColumnIndices.Company);
            user.BusinessClassificationCode = record.IsDBNull(ColumnIndices.BusinessClassificationCode) ? null : record.GetString(ColumnIndices.BusinessClassificationCode);
            user.Bank = record.IsDBNull(ColumnIndices.Bank) ? null : record.GetString(ColumnIndices.Bank);
            user.SettlementAccount = record.IsDBNull(ColumnIndices.SettlementAccount) ? null : record.GetString(ColumnIndices.SettlementAccount);
            user.Bik = record.IsDBNull(ColumnIndices.Bik) ? null : record.GetString(ColumnIndices.Bik);
            user.CorrespondentAccount = record.IsDBNull(ColumnIndices.CorrespondentAccount) ? null : record.GetString(ColumnIndices.CorrespondentAccount);
            user.CookWorkPlace = record.IsDBNull(ColumnIndices.CookWorkPlace) ? null : CashServerMappingSchema.Instance.ConvertChangeType<ICookingPlaceType>(record.GetGuid(ColumnIndices.CookWorkPlace), deserializationContext);
            user.PublicExternalDataString = record.IsDBNull(ColumnIndices.PublicExternalDataString) ? null : record.GetString(ColumnIndices.PublicExternalDataString);
            user.ExternalPin = record.IsDBNull(ColumnIndices.ExternalPin) ? null : record.GetString(ColumnIndices.ExternalPin);
            user.Snils = record.IsDBNull(ColumnIndices.Snils) ? null : record.GetString(ColumnIndices.Snils);

            // The context is told first that the entity is filled, and only then does the entity
            // run its own post-deserialization step, once every column above has been assigned.
            deserializationContext.OnDeserialized(user);
            user.AfterDeserialization();

            return user;
        }

        /// <summary>
        /// Reads all <see cref="IDataRecord"/> with <see cref="User"/> data.
        /// <para>
        /// <see cref="SqlCeTransaction"/> (set as <see cref="SqlCeCommand.Transaction"/> property) won't be used.
        /// </para>
        /// </summary>
        [NotNull] public static IReadOnlyList<User> ReadAll([NotNull] SqlCeConnection connection, [NotNull] IDeserializationContext deserializationContext)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            if (deserializationContext == null)
            {
                throw new ArgumentNullException("deserializationContext");
            }

            // The command is created here and disposed when the inner ReadAll returns, so the
            // returned list does not depend on it.
            using (SqlCeCommand command = connection.CreateCommand())
            {
                return ReadAll(command, deserializationContext);
            }
        }

        /// <summary>
        /// Reads all <see cref="IDataRecord"/> with <see cref="User"/> data.
        /// </summary>
        [NotNull] public static IReadOnlyList<User> ReadAll([NotNull] SqlCeCommand command, [NotNull] IDeserializationContext deserializationContext)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (deserializationContext == null)
            {
                throw new ArgumentNullException("deserializationContext");
            }

            // This overwrites the caller's transaction, command type and text, so any settings
            // already on the passed command are replaced and the whole Users table is read.
            command.Transaction = null;
            // TableDirect together with the table name in CommandText opens the base table
            // directly instead of running a SELECT statement.
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            // An empty table gives an empty list rather than null. Rows are added in the order the
            // result set returns them.
            var users = new List<User>();
            using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                // Called on the live result set before the first Read, so the ordinals exist by
                // the time Read asks for ColumnIndices.
                EnsureColumnIndices(resultSet);
                while (resultSet.Read())
                {
                    users.Add(Read(resultSet, deserializationContext));
                }
            }
            return users;
        }

        /// <summary>
        /// Reads <see cref="IDataRecord"/> with <see cref="User"/> data. Returns <c>null</c>, if row not found.
        /// </summary>
        [CanBeNull] public static User ReadOrDefault([NotNull] SqlCeConnection connection, Guid id, [NotNull] IDeserializationContext deserializationContext)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            if (deserializationContext == null)
            {
                throw new ArgumentNullException("deserializationContext");
            }

            // The command is built outside the using block because its properties are set before
            // it is handed over; the using below then disposes it.
            SqlCeCommand setCommand = new SqlCeCommand(TableName, connection);
            setCommand.CommandType = CommandType.TableDirect;
            setCommand.IndexName = PkIndexName;
            setCommand.Transaction = null; // This setter should be after IndexName's one, because only in this order value null will be set for property 'Transaction' (without any exceptions).

            // The using alias places the already configured command under disposal together with
            // the result set opened from it.
            using (SqlCeCommand selectCommand = setCommand)
            using (SqlCeResultSet resultSet = selectCommand.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);
                // Seek uses the PK_Users index set above to find the row whose key equals id. When
                // there is none the method returns null and reads nothing.
                if (!resultSet.Seek(DbSeekOptions.FirstEqual, id))
                {
                    return null;
                }

                // Seek only positions the cursor, and this Read makes that row the current record.
                // Without it, Read below would not see the sought row's values.
                resultSet.Read();
                return Read(resultSet, deserializationContext);
            }
        }

        /// <summary>
        /// Inserts row to <see cref="SqlCeResultSet"/> with <see cref="User"/> data.
        /// <para>
        /// Use method <see cref="EnsureColumnIndices"/> with parameter resultSet equaled to <see cref="SqlCeResultSet"/> instance before calling this method.
        /// </para>
        /// </summary>
        public static void Insert([NotNull] User user, [NotNull] SqlCeResultSet resultSet)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            if (resultSet == null)
            {
                throw new ArgumentNullException("resultSet");
            }

            // CreateRecord gives an empty row shaped like the result set. Nothing is stored until
            // InsertChecked at the end, so an exception in between leaves the table untouched.
            SqlCeUpdatableRecord record = resultSet.CreateRecord();
            // Insert is the only writer of Id. Update leaves it alone because the row was found by
            // that key.
            record.SetGuid(ColumnIndices.Id, user.Id);
            record.SetInt32(ColumnIndices.Revision, user.Revision);
            record.SetBoolean(ColumnIndices.Deleted, user.Deleted);
            record.SetBoolean(ColumnIndices.IsAdmin, user.IsAdmin);

            // Every nullable reference property follows this pattern. A null value calls
            // SetDefault instead of writing a value, and Read maps a DBNull result back to null.
            if (user.NameValue != null)
            {
                record.SetString(ColumnIndices.NameValue, user.NameValue);
            }
            else
            {
                record.SetDefault(ColumnIndices.NameValue);
            }

            if (user.NameResourceId != null)
            {
                record.SetString(ColumnIndices.NameResourceId, user.NameResourceId);
            }
            else
            {
                record.SetDefault(ColumnIndices.NameResourceId);
            }

            if (user.FirstName != null)
            {
                record.SetString(ColumnIndices.FirstName, user.FirstName);
            }
            else
            {
                record.SetDefault(ColumnIndices.FirstName);
            }

            if (user.MiddleName != null)
            {
                record.SetString(ColumnIndices.MiddleName, user.MiddleName);
            }
            else
            {
                record.SetDefault(ColumnIndices.MiddleName);
            }

            if (user.LastName != null)
            {
                record.SetString(ColumnIndices.LastName, user.LastName);
            }
            else
            {
                record.SetDefault(ColumnIndices.LastName);
            }

            if (user.Pin != null)
            {
                record.SetString(ColumnIndices.Pin, user.Pin);
            }
            else
            {
                record.SetDefault(ColumnIndices.Pin);
            }

            if (user.Code != null)
            {
                record.SetString(ColumnIndices.Code, user.Code);
            }
            else
            {
                record.SetDefault(ColumnIndices.Code);
            }

            if (user.CellPhone != null)
            {
                record.SetString(ColumnIndices.CellPhone, user.CellPhone);
            }
            else
            {
                record.SetDefault(ColumnIndices.CellPhone);
            }

            // Nullable dates are written through .Value only when they have a value; otherwise the
            // column gets its default.
            if (user.DeactivationDate != null)
            {
                record.SetDateTime(ColumnIndices.DeactivationDate, user.DeactivationDate.Value);
            }
            else
            {
                record.SetDefault(ColumnIndices.DeactivationDate);
            }

            if (user.ActivationDate != null)
            {
                record.SetDateTime(ColumnIndices.ActivationDate, user.ActivationDate.Value);
            }
            else
            {
                record.SetDefault(ColumnIndices.ActivationDate);
            }

            // The enum is stored as its underlying integer, the reverse of the cast in Read.
            record.SetInt32(ColumnIndices.Type, (int) user.Type);
            record.SetBoolean(ColumnIndices.IsSystem, user.IsSystem);

            // For related entities only the Id is stored. Read later resolves it back into an
            // entity through the mapping schema.
            if (user.MainRole != null)
            {
                record.SetGuid(ColumnIndices.MainRole, user.MainRole.Id);
            }
            else
            {
                record.SetDefault(ColumnIndices.MainRole);
            }

            record.SetBoolean(ColumnIndices.DontAllowOperationsWithoutCard, user.DontAllowOperationsWithoutCard);

            if (user.PriceCategory != null)
            {
                record.SetGuid(ColumnIndices.PriceCategory, user.PriceCategory.Id);
            }
            else
            {
                record.SetDefault(ColumnIndices.PriceCategory);
            }

            record.SetBoolean(ColumnIndices.OnlyForPlugins, user.OnlyForPlugins);
            // Written with SetString even when null, without the SetDefault branch used for the
            // other strings.
            record.SetString(ColumnIndices.NonSubstitutedCard, user.NonSubstitutedCard);
            record.SetBoolean(ColumnIndices.AssignedToCurrentDepartment, user.AssignedToCurrentDepartment);

            if (user.LegalAddress != null)
            {
                record.SetString(ColumnIndices.LegalAddress, user.LegalAddress);
            }
            else
            {
                record.SetDefault(ColumnIndices.LegalAddress);
            }

            if (user.TaxpayerIdNumber != null)
            {
                record.SetString(ColumnIndices.TaxpayerIdNumber, user.TaxpayerIdNumber);
            }
            else
            {
                record.SetDefault(ColumnIndices.TaxpayerIdNumber);
            }

            if (user.AccountingReasonCode != null)
            {
                record.SetString(ColumnIndices.AccountingReasonCode, user.AccountingReasonCode);
            }
            else
            {
                record.SetDefault(ColumnIndices.AccountingReasonCode);
            }

            if (user.Company != null)
            {
                record.SetString(ColumnIndices.Company, user.Company);
            }
            else
            {
                record.SetDefault(ColumnIndices.Company);
            }

            if (user.BusinessClassificationCode != null)
            {
                record.SetString(ColumnIndices.BusinessClassificationCode, user.BusinessClassificationCode);
            }
            else
            {
                record.SetDefault(ColumnIndices.BusinessClassificationCode);
            }

            if (user.Bank != null)
            {
                record.SetString(ColumnIndices.Bank, user.Bank);
            }
            else
            {
                record.SetDefault(ColumnIndices.Bank);
            }

            if (user.SettlementAccount != null)
            {
                record.SetString(ColumnIndices.SettlementAccount, user.SettlementAccount);
            }
            else
            {
                record.SetDefault(ColumnIndices.SettlementAccount);
            }

            if (user.Bik != null)
            {
                record.SetString(ColumnIndices.Bik, user.Bik);
            }
            else
            {
                record.SetDefault(ColumnIndices.Bik);
            }

            if (user.CorrespondentAccount != null)
            {
                record.SetString(ColumnIndices.CorrespondentAccount, user.CorrespondentAccount);
            }
            else
            {
                record.SetDefault(ColumnIndices.CorrespondentAccount);
            }

            if (user.CookWorkPlace != null)
            {
                record.SetGuid(ColumnIndices.CookWorkPlace, user.CookWorkPlace.Id);
            }
            else
            {
                record.SetDefault(ColumnIndices.CookWorkPlace);
            }

            if (user.PublicExternalDataString != null)
            {
                record.SetString(ColumnIndices.PublicExternalDataString, user.PublicExternalDataString);
            }
            else
            {
                record.SetDefault(ColumnIndices.PublicExternalDataString);
            }

            if (user.ExternalPin != null)
            {
                record.SetString(ColumnIndices.ExternalPin, user.ExternalPin);
            }
            else
            {
                record.SetDefault(ColumnIndices.ExternalPin);
            }

            if (user.Snils != null)
            {
                record.SetString(ColumnIndices.Snils, user.Snils);
            }
            else
            {
                record.SetDefault(ColumnIndices.Snils);
            }

            // Adds the built record to the table through the result set, which was opened as
            // updatable by UpdateOrInsertAndDelete.
            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Updates <see cref="SqlCeResultSet"/> with <see cref="User"/> data. This row mustn't be deleted.
        /// <para>
        /// Use method <see cref="EnsureColumnIndices"/> with parameter resultSet equaled to <see cref="SqlCeResultSet"/> instance before calling this method.
        /// </para>
        /// </summary>
        public static void Update([NotNull] User user, [NotNull] SqlCeResultSet record)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            if (record == null)
            {
                throw new ArgumentNullException("record");
            }

            // The caller has already positioned the cursor with Seek. This Read makes that row
            // current so that the setters below and UpdateChecked act on it.
            record.Read();

            // Id is not written. The row was located by that key, and the rest of the columns are
            // overwritten in the same order and with the same null handling as in Insert.
            record.SetInt32(ColumnIndices.Revision, user.Revision);
            record.SetBoolean(ColumnIndices.Deleted, user.Deleted);
            record.SetBoolean(ColumnIndices.IsAdmin, user.IsAdmin);

            if (user.NameValue != null)
            {
                record.SetString(ColumnIndices.NameValue, user.NameValue);
            }
            else
            {
                record.SetDefault(ColumnIndices.NameValue);
            }

            if (user.NameResourceId != null)
            {
                record.SetString(ColumnIndices.NameResourceId, user.NameResourceId);
            }
            else
            {
                record.SetDefault(ColumnIndices.NameResourceId);
            }

            if (user.FirstName != null)
            {
                record.SetString(ColumnIndices.FirstName, user.FirstName);
            }
            else
            {
                record.SetDefault(ColumnIndices.FirstName);
            }

            if (user.MiddleName != null)
            {
                record.SetString(ColumnIndices.MiddleName, user.MiddleName);
            }
            else
            {
                record.SetDefault(ColumnIndices.MiddleName);
            }

            if (user.LastName != null)
            {
                record.SetString(ColumnIndices.LastName, user.LastName);
            }
            else
            {
                record.SetDefault(ColumnIndices.LastName);
            }

            if (user.Pin != null)
            {
                record.SetString(ColumnIndices.Pin, user.Pin);
            }
            else
            {
                record.SetDefault(ColumnIndices.Pin);
            }

            if (user.Code != null)
            {
                record.SetString(ColumnIndices.Code, user.Code);
            }
            else
            {
                record.SetDefault(ColumnIndices.Code);
            }

            if (user.CellPhone != null)
            {
                record.SetString(ColumnIndices.CellPhone, user.CellPhone);
            }
            else
            {
                record.SetDefault(ColumnIndices.CellPhone);
            }

            if (user.DeactivationDate != null)
            {
                record.SetDateTime(ColumnIndices.DeactivationDate, user.DeactivationDate.Value);
            }
            else
            {
                record.SetDefault(ColumnIndices.DeactivationDate);
            }

            if (user.ActivationDate != null)
            {
                record.SetDateTime(ColumnIndices.ActivationDate, user.ActivationDate.Value);
            }
            else
            {
                record.SetDefault(ColumnIndices.ActivationDate);
            }

            record.SetInt32(ColumnIndices.Type, (int) user.Type);
            record.SetBoolean(ColumnIndices.IsSystem, user.IsSystem);

            if (user.MainRole != null)
            {
                record.SetGuid(ColumnIndices.MainRole, user.MainRole.Id);
            }
            else
            {
                record.SetDefault(ColumnIndices.MainRole);
            }

            record.SetBoolean(ColumnIndices.DontAllowOperationsWithoutCard, user.DontAllowOperationsWithoutCard);

            if (user.PriceCategory != null)
            {
                record.SetGuid(ColumnIndices.PriceCategory, user.PriceCategory.Id);
            }
            else
            {
                record.SetDefault(ColumnIndices.PriceCategory);
            }

            record.SetBoolean(ColumnIndices.OnlyForPlugins, user.OnlyForPlugins);
            record.SetString(ColumnIndices.NonSubstitutedCard, user.NonSubstitutedCard);
            record.SetBoolean(ColumnIndices.AssignedToCurrentDepartment, user.AssignedToCurrentDepartment);

            if (user.LegalAddress != null)
            {
                record.SetString(ColumnIndices.LegalAddress, user.LegalAddress);
            }
            else
            {
                record.SetDefault(ColumnIndices.LegalAddress);
            }

            if (user.TaxpayerIdNumber != null)
            {
                record.SetString(ColumnIndices.TaxpayerIdNumber, user.TaxpayerIdNumber);
            }
            else
            {
                record.SetDefault(ColumnIndices.TaxpayerIdNumber);
            }

            if (user.AccountingReasonCode != null)
            {
                record.SetString(ColumnIndices.AccountingReasonCode, user.AccountingReasonCode);
            }
            else
            {
                record.SetDefault(ColumnIndices.AccountingReasonCode);
            }

            if (user.Company != null)
            {
                record.SetString(ColumnIndices.Company, user.Company);
            }
            else
            {
                record.SetDefault(ColumnIndices.Company);
            }

            if (user.BusinessClassificationCode != null)
            {
                record.SetString(ColumnIndices.BusinessClassificationCode, user.BusinessClassificationCode);
            }
            else
            {
                record.SetDefault(ColumnIndices.BusinessClassificationCode);
            }

            if (user.Bank != null)
            {
                record.SetString(ColumnIndices.Bank, user.Bank);
            }
            else
            {
                record.SetDefault(ColumnIndices.Bank);
            }

            if (user.SettlementAccount != null)
            {
                record.SetString(ColumnIndices.SettlementAccount, user.SettlementAccount);
            }
            else
            {
                record.SetDefault(ColumnIndices.SettlementAccount);
            }

            if (user.Bik != null)
            {
                record.SetString(ColumnIndices.Bik, user.Bik);
            }
            else
            {
                record.SetDefault(ColumnIndices.Bik);
            }

            if (user.CorrespondentAccount != null)
            {
                record.SetString(ColumnIndices.CorrespondentAccount, user.CorrespondentAccount);
            }
            else
            {
                record.SetDefault(ColumnIndices.CorrespondentAccount);
            }

            if (user.CookWorkPlace != null)
            {
                record.SetGuid(ColumnIndices.CookWorkPlace, user.CookWorkPlace.Id);
            }
            else
            {
                record.SetDefault(ColumnIndices.CookWorkPlace);
            }

            if (user.PublicExternalDataString != null)
            {
                record.SetString(ColumnIndices.PublicExternalDataString, user.PublicExternalDataString);
            }
            else
            {
                record.SetDefault(ColumnIndices.PublicExternalDataString);
            }

            if (user.ExternalPin != null)
            {
                record.SetString(ColumnIndices.ExternalPin, user.ExternalPin);
            }
            else
            {
                record.SetDefault(ColumnIndices.ExternalPin);
            }

            if (user.Snils != null)
            {
                record.SetString(ColumnIndices.Snils, user.Snils);
            }
            else
            {
                record.SetDefault(ColumnIndices.Snils);
            }

            // Writes the changed values of the current row back to the table.
            record.UpdateChecked();
        }

        /// <summary>
        /// Updates rows in <see cref="SqlCeResultSet"/> with <see cref="User"/> data, based on rows with same primary key values from connection, if they found.
        /// If row wasn't found inserts this row into <see cref="SqlCeResultSet"/>.
        /// <para>
        /// Should be used very carefully, because if in changed data exists entities with same primary key but different values of unique constraint columns argument will be thrown.
        /// </para>
        /// </summary>
        public static void UpdateOrInsert([NotNull] User user, [NotNull] SqlCeTransaction transaction)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            // Wraps the single entity in a one-element array so that both overloads share the same
            // seek, update and insert logic.
            UpdateOrInsert(new[] { user }, transaction);
        }

        /// <summary>
        /// Updates rows in <see cref="SqlCeResultSet"/> with <see cref="User"/> data, based on rows with same primary key values from connection, if they found.
        /// If row wasn't found inserts this row into <see cref="SqlCeResultSet"/>.
        /// <para>
        /// Should be used very carefully, because if in changed data exists entities with same primary key but different values of unique constraint columns argument will be thrown.
        /// </para>
        /// </summary>
        public static void UpdateOrInsert([NotNull] IReadOnlyCollection<User> users, [NotNull] SqlCeTransaction transaction)
        {
            // An empty delete list turns UpdateOrInsertAndDelete into a pure update-or-insert
            // pass. The null checks for users and transaction happen there.
            UpdateOrInsertAndDelete(users, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Updates rows in <see cref="SqlCeResultSet"/> with <see cref="User"/> data, based on rows with same primary key values from connection, if they found.
        /// If row wasn't found inserts this row into <see cref="SqlCeResultSet"/>. Deletes rows with primary keys, which belongs to <c>idsToDelete</c>.
        /// <para>
        /// Should be used very carefully, because if in changed data exists entities with same primary key but different values of unique constraint columns argument will be thrown.
        /// </para>
        /// </summary>
        public static void UpdateOrInsertAndDelete([NotNull] IReadOnlyCollection<User> users, [NotNull] IReadOnlyCollection<Guid> idsToDelete, [NotNull] SqlCeTransaction transaction, [CanBeNull] Action<User> onUpdate = null)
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

            // Binding the command to the caller's transaction and its connection puts every
            // update, insert and delete below under that transaction's commit or rollback.
            using (SqlCeCommand command = new SqlCeCommand(TableName, transaction.Connection, transaction))
            {
                command.CommandType = CommandType.TableDirect;
                // Setting the primary key index is what lets Seek below look rows up by Id.
                command.IndexName = PkIndexName;

                // Updatable is needed here, unlike the ResultSetOptions.None readers, because
                // Update, Insert and Delete all write through this result set.
                using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
                {
                    EnsureColumnIndices(resultSet);
                    // For example, if A exists and B does not, A is updated and passed to
                    // onUpdate, and B is inserted. Entities are handled in the order the
                    // collection yields them.
                    foreach (User user in users)
                    {
                        // A found row goes to Update, which calls Read itself to make the row
                        // current. A missing Id falls through to Insert.
                        if (resultSet.Seek(DbSeekOptions.FirstEqual, user.Id))
                        {
                            Update(user, resultSet);
                            // The callback runs only for rows that already existed and were
                            // updated. It is not raised for inserts.
                            onUpdate?.Invoke(user);
                        }
                        else
                        {
                            Insert(user, resultSet);
                        }
                    }

                    // Deletions run after all upserts, so an Id that appears both in users and in
                    // idsToDelete ends up deleted.
                    foreach (Guid id in idsToDelete)
                    {
                        // An id with no matching row is skipped without an error, so deleting D
                        // when only C exists removes C and leaves everything else unchanged.
                        if (resultSet.Seek(DbSeekOptions.FirstEqual, id))
                        {
                            // As in Update, Read makes the sought row current so that Delete
                            // removes that row and not some other position.
                            resultSet.Read();
                            resultSet.Delete();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Container for columns indices of fields of <see cref="User"/> in <see cref="IDataRecord"/>.
        /// </summary>
        // ReSharper disable InconsistentNaming
        // ReSharper disable ConvertToConstant.Global
        // ReSharper disable NotAccessedField.Global
        internal class ColumnIndicesContainer
        {
            /// <summary>
            /// Each field holds the ordinal of one column, fixed at construction. The field names
            /// match User properties, while some column names differ, as the constructor shows.
            /// </summary>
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
            public readonly int ExternalPin;
            public readonly int Snils;

            /// <summary>
            /// Resolving by name means the ordinals follow the actual column order of the record
            /// passed in, whichever of the supported record types it is.
            /// </summary>
            public ColumnIndicesContainer([NotNull] IDataRecord resultSet)
            {
                // GetOrdinal throws when a column name is missing, so the container is built
                // either with every ordinal or not at all, and columnIndices then stays null.
                Id = resultSet.GetOrdinal("Id");
                Revision = resultSet.GetOrdinal("Revision");
                Deleted = resultSet.GetOrdinal("Deleted");
                IsAdmin = resultSet.GetOrdinal("IsAdmin");
                NameValue = resultSet.GetOrdinal("NameValue");
                NameResourceId = resultSet.GetOrdinal("NameResourceId");
                FirstName = resultSet.GetOrdinal("FirstName");
                MiddleName = resultSet.GetOrdinal("MiddleName");
                LastName = resultSet.GetOrdinal("LastName");
                Pin = resultSet.GetOrdinal("Pin");
                Code = resultSet.GetOrdinal("Code");
                CellPhone = resultSet.GetOrdinal("CellPhone");
                DeactivationDate = resultSet.GetOrdinal("DeactivationDate");
                ActivationDate = resultSet.GetOrdinal("ActivationDate");
                Type = resultSet.GetOrdinal("Type");
                IsSystem = resultSet.GetOrdinal("IsSystem");
                // Reference properties are stored as Guid foreign keys whose column names end in
                // Id, so MainRole maps to MainRoleId; PriceCategory and CookWorkPlace below follow
                // the same rule.
                MainRole = resultSet.GetOrdinal("MainRoleId");
                DontAllowOperationsWithoutCard = resultSet.GetOrdinal("DontAllowOperationsWithoutCard");
                PriceCategory = resultSet.GetOrdinal("PriceCategoryId");
                OnlyForPlugins = resultSet.GetOrdinal("OnlyForPlugins");
                // The NonSubstitutedCard property is stored in the column named CardSlip, the one
                // pairing here whose names are unrelated.
                NonSubstitutedCard = resultSet.GetOrdinal("CardSlip");
                AssignedToCurrentDepartment = resultSet.GetOrdinal("AssignedToCurrentDepartment");
                LegalAddress = resultSet.GetOrdinal("LegalAddress");
                TaxpayerIdNumber = resultSet.GetOrdinal("TaxpayerIdNumber");
                AccountingReasonCode = resultSet.GetOrdinal("AccountingReasonCode");
                Company = resultSet.GetOrdinal("Company");
                BusinessClassificationCode = resultSet.GetOrdinal("BusinessClassificationCode");
                Bank = resultSet.GetOrdinal("Bank");
                SettlementAccount = resultSet.GetOrdinal("SettlementAccount");
                Bik = resultSet.GetOrdinal("Bik");
                CorrespondentAccount = resultSet.GetOrdinal("CorrespondentAccount");
                CookWorkPlace = resultSet.GetOrdinal("CookWorkPlaceId");
                PublicExternalDataString = resultSet.GetOrdinal("PublicExternalDataString");
                ExternalPin = resultSet.GetOrdinal("ExternalPin");
                Snils = resultSet.GetOrdinal("Snils");
            }
        }
    }
}
