/*
 * Maps the Counteragents table to Counteragent objects and back through plain ADO.NET commands.
 * Reading takes two steps. ReadAll runs SELECT * and hands the open reader to EnsureColumnIndices,
 * which on its first call resolves each column name to its ordinal and caches the result in a
 * static field. Read then pulls every field of the current row by those cached ordinals. Insert
 * and Update each take a caller-supplied command, replace its text and parameters, and bind one
 * parameter per column, with DBNull.Value in place of null strings; each row is tied to a customer
 * through CustomerId, which Read does not copy into the object.
 */
namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Services.Data;

    /// <summary>
    /// Provides methods related to Counteragent, including its CRUD.
    /// </summary>
    internal static class CustomerCounteragentHelpers
    {
        #region Constants

        /// <summary>
        /// Table name for the Counteragents table; the SQL text in this class writes
        /// [Counteragents] out directly rather than using this constant, so renaming the table
        /// means changing both.
        /// </summary>
        public const string TableName = "Counteragents";

        public const string PkIndexName = "PK_Counteragents";

        #endregion

        #region Static fields and properties

        /// <summary>
        /// Static cache shared by every call in the class: the first reader that reaches
        /// EnsureColumnIndices fills it, nothing resets it, and every later reader is read at those
        /// same positions.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        public static ColumnIndicesContainer ColumnIndices
        {
            // Enforces call order: Read goes through this getter, so calling Read on a record
            // before any EnsureColumnIndices call throws InvalidOperationException rather than
            // reading at unset positions.
            get
            {
                if (columnIndices == null)
                    throw new InvalidOperationException(
                        "Column indices for CustomerCounteragent haven't been initialized yet.");

                return columnIndices;
            }
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Only the first call does any work; later calls return at once and ignore their record,
        /// even if its column layout differs. The record must expose all fifteen column names, or
        /// GetOrdinal in the container constructor throws and the cache stays null.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices != null) return;
            columnIndices = new ColumnIndicesContainer(record);
        }

        /// <summary>
        /// Builds one Counteragent from the reader's current row. Each of the fourteen text columns
        /// becomes null when the stored value is NULL and its string otherwise. The arguments are
        /// passed by position, so their order must match the Counteragent constructor. Example: a
        /// row with Name 'A' and a NULL Code yields an object whose Name is 'A' and whose Code is
        /// null.
        /// </summary>
        public static Counteragent Read(IDataRecord record)
        {
            if (record == null) throw new ArgumentNullException("record");

            return new Counteragent(
                record.IsDBNull(ColumnIndices.Name) ? null : record.GetString(ColumnIndices.Name),
                record.IsDBNull(ColumnIndices.Code) ? null : record.GetString(ColumnIndices.Code),
                record.IsDBNull(ColumnIndices.Address) ? null : record.GetString(ColumnIndices.Address),
                record.IsDBNull(ColumnIndices.AccountingReasonCode)
                    ? null
                    : record.GetString(ColumnIndices.AccountingReasonCode),
                record.IsDBNull(ColumnIndices.RecipientCode) ? null : record.GetString(ColumnIndices.RecipientCode),
                record.IsDBNull(ColumnIndices.PublicOrganizationProjectCode)
                    ? null
                    : record.GetString(ColumnIndices.PublicOrganizationProjectCode),
                record.IsDBNull(ColumnIndices.PublicOrganizationTenderCode)
                    ? null
                    : record.GetString(ColumnIndices.PublicOrganizationTenderCode),
                record.IsDBNull(ColumnIndices.FullAddressPostCode)
                    ? null
                    : record.GetString(ColumnIndices.FullAddressPostCode),
                record.IsDBNull(ColumnIndices.FullAddressCountry)
                    ? null
                    : record.GetString(ColumnIndices.FullAddressCountry),
                record.IsDBNull(ColumnIndices.FullAddressRegion)
                    ? null
                    : record.GetString(ColumnIndices.FullAddressRegion),
                record.IsDBNull(ColumnIndices.FullAddressCity) ? null : record.GetString(ColumnIndices.FullAddressCity),
                record.IsDBNull(ColumnIndices.FullAddressStreet)
                    ? null
                    : record.GetString(ColumnIndices.FullAddressStreet),
                record.IsDBNull(ColumnIndices.FullAddressHouse) ? null : record.GetString(ColumnIndices.FullAddressHouse),
                record.IsDBNull(ColumnIndices.FinanciallyResponsiblePerson)
                    ? null
                    : record.GetString(ColumnIndices.FinanciallyResponsiblePerson));
        }

        /// <summary>
        /// Creates a command on the given connection and disposes it once the list is built; the
        /// connection must already be open, because ExecuteReader needs an open connection.
        /// </summary>
        public static IReadOnlyList<Counteragent> ReadAll(IDbConnection connection)
        {
            if (connection == null) throw new ArgumentNullException("connection");

            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }
        
        public static IReadOnlyList<Counteragent> ReadAll(IDbCommand command)
        {
            if (command == null) throw new ArgumentNullException("command");
            // Detaches any transaction the command carried, so the read runs without one; the
            // property is still null when the caller gets the command back.
            command.Transaction = null;

            // SELECT * returns every column, CustomerId included, and EnsureColumnIndices finds
            // their positions by name, so the table's column order does not matter when the cache
            // is first filled.
            command.CommandText = "SELECT * FROM [Counteragents]";
            var result = new List<Counteragent>();

            using (var record = command.ExecuteReader())
            {
                // Called before the first Read so that ColumnIndices is set even when the table
                // has no rows; an empty table yields an empty list.
                EnsureColumnIndices(record);

                while (record.Read())
                {
                    result.Add(Read(record));
                }
            }

            // The reader has been disposed by this point, so each Counteragent already holds its
            // own values and no longer depends on it.
            return result;
        }

        /// <summary>
        /// Inserts one row for the given customer on a caller-owned command; the command's
        /// connection and Transaction are left as the caller set them. Returns the result of
        /// ExecuteNonQueryChecked.
        /// </summary>
        public static int Insert(Counteragent customerCounteragent, Guid customerId, IDbCommand command)
        {
            if (customerCounteragent == null) throw new ArgumentNullException("customerCounteragent");
            if (command == null) throw new ArgumentNullException("command");

            // The column list and the VALUES list pair up by position, so the nth column receives
            // the nth placeholder.
            command.CommandText =
                "INSERT INTO [Counteragents] ([CustomerId], [Name], [Code], [Address], [AccountingReasonCode], [RecipientCode], [PublicOrganizationProjectCode], [PublicOrganizationTenderCode], [FullAddressPostCode], [FullAddressCountry], [FullAddressRegion], [FullAddressCity], [FullAddressStreet], [FullAddressHouse], [FinanciallyResponsiblePerson]) VALUES (@CustomerId, @Name, @Code, @Address, @AccountingReasonCode, @RecipientCode, @PublicOrganizationProjectCode, @PublicOrganizationTenderCode, @FullAddressPostCode, @FullAddressCountry, @FullAddressRegion, @FullAddressCity, @FullAddressStreet, @FullAddressHouse, @FinanciallyResponsiblePerson)";
            // Drops parameters left over from an earlier use of the same command, so only the
            // names bound below are present.
            command.Parameters.Clear();

            // CustomerId is bound from the method argument, not from the Counteragent.
            command.AddParameter("CustomerId", customerId);
            // A null property is bound as DBNull.Value, the ADO.NET value for SQL NULL, so the
            // column is stored as NULL; an empty string is not null and is stored as an empty
            // string.
            if (customerCounteragent.Name != null)
            {
                command.AddParameter("Name", customerCounteragent.Name);
            }
            else
            {
                command.AddParameter("Name", DBNull.Value);
            }
            if (customerCounteragent.Code != null)
            {
                command.AddParameter("Code", customerCounteragent.Code);
            }
            else
            {
                command.AddParameter("Code", DBNull.Value);
            }
            if (customerCounteragent.Address != null)
            {
                command.AddParameter("Address", customerCounteragent.Address);
            }
            else
            {
                command.AddParameter("Address", DBNull.Value);
            }
            if (customerCounteragent.AccountingReasonCode != null)
            {
                command.AddParameter("AccountingReasonCode", customerCounteragent.AccountingReasonCode);
            }
            else
            {
                command.AddParameter("AccountingReasonCode", DBNull.Value);
            }
            if (customerCounteragent.RecipientCode != null)
            {
                command.AddParameter("RecipientCode", customerCounteragent.RecipientCode);
            }
            else
            {
                command.AddParameter("RecipientCode", DBNull.Value);
            }
            if (customerCounteragent.PublicOrganizationProjectCode != null)
            {
                command.AddParameter("PublicOrganizationProjectCode", customerCounteragent.PublicOrganizationProjectCode);
            }
            else
            {
                command.AddParameter("PublicOrganizationProjectCode", DBNull.Value);
            }
            if (customerCounteragent.PublicOrganizationTenderCode != null)
            {
                command.AddParameter("PublicOrganizationTenderCode", customerCounteragent.PublicOrganizationTenderCode);
            }
            else
            {
                command.AddParameter("PublicOrganizationTenderCode", DBNull.Value);
            }
            // The FullAddress group (post code, country, region, city, street, house) is bound
            // field by field like the others, and any of its columns can be NULL independently of
            // Address.
            if (customerCounteragent.FullAddressPostCode != null)
            {
                command.AddParameter("FullAddressPostCode", customerCounteragent.FullAddressPostCode);
            }
            else
            {
                command.AddParameter("FullAddressPostCode", DBNull.Value);
            }
            if (customerCounteragent.FullAddressCountry != null)
            {
                command.AddParameter("FullAddressCountry", customerCounteragent.FullAddressCountry);
            }
            else
            {
                command.AddParameter("FullAddressCountry", DBNull.Value);
            }
            if (customerCounteragent.FullAddressRegion != null)
            {
                command.AddParameter("FullAddressRegion", customerCounteragent.FullAddressRegion);
            }
            else
            {
                command.AddParameter("FullAddressRegion", DBNull.Value);
            }
            if (customerCounteragent.FullAddressCity != null)
            {
                command.AddParameter("FullAddressCity", customerCounteragent.FullAddressCity);
            }
            else
            {
                command.AddParameter("FullAddressCity", DBNull.Value);
            }
            if (customerCounteragent.FullAddressStreet != null)
            {
                command.AddParameter("FullAddressStreet", customerCounteragent.FullAddressStreet);
            }
            else
            {
                command.AddParameter("FullAddressStreet", DBNull.Value);
            }
            if (customerCounteragent.FullAddressHouse != null)
            {
                command.AddParameter("FullAddressHouse", customerCounteragent.FullAddressHouse);
            }
            else
            {
                command.AddParameter("FullAddressHouse", DBNull.Value);
            }
            if (customerCounteragent.FinanciallyResponsiblePerson != null)
            {
                command.AddParameter("FinanciallyResponsiblePerson", customerCounteragent.FinanciallyResponsiblePerson);
            }
            else
            {
                command.AddParameter("FinanciallyResponsiblePerson", DBNull.Value);
            }
            // All fifteen placeholders in the insert text must have a matching parameter by this
            // point. A name that is added or removed in one place must also change in the other.
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Writes every column from the object, and null properties overwrite stored values with
        /// SQL NULL. The row is the given customer's (a customer has one counteragent); CustomerId
        /// is not in the SET list, so this never moves a row to another customer.
        /// </summary>
        public static int Update(Counteragent customerCounteragent, Guid customerId, IDbCommand command)
        {
            if (customerCounteragent == null) throw new ArgumentNullException("customerCounteragent");
            if (command == null) throw new ArgumentNullException("command");

            // SET names fourteen columns; the fifteenth parameter, CustomerId, appears only in the
            // WHERE clause.
            command.CommandText =
                "UPDATE [Counteragents] SET [Name]=@Name, [Code]=@Code, [Address]=@Address, [AccountingReasonCode]=@AccountingReasonCode, [RecipientCode]=@RecipientCode, [PublicOrganizationProjectCode]=@PublicOrganizationProjectCode, [PublicOrganizationTenderCode]=@PublicOrganizationTenderCode, [FullAddressPostCode]=@FullAddressPostCode, [FullAddressCountry]=@FullAddressCountry, [FullAddressRegion]=@FullAddressRegion, [FullAddressCity]=@FullAddressCity, [FullAddressStreet]=@FullAddressStreet, [FullAddressHouse]=@FullAddressHouse, [FinanciallyResponsiblePerson]=@FinanciallyResponsiblePerson WHERE [CustomerId]=@CustomerId";
            // The command may come in carrying parameters from an earlier statement. Clearing them
            // keeps only the fifteen set below.
            command.Parameters.Clear();

            // CustomerId only selects the row. If no row has this id, the UPDATE affects zero rows
            // and nothing is written.
            command.AddParameter("CustomerId", customerId);

            // Each parameter name must match a placeholder in the SET list or the WHERE clause.
            if (customerCounteragent.Name != null)
            {
                command.AddParameter("Name", customerCounteragent.Name);
            }
            else
            {
                command.AddParameter("Name", DBNull.Value);
            }
            if (customerCounteragent.Code != null)
            {
                command.AddParameter("Code", customerCounteragent.Code);
            }
            else
            {
                command.AddParameter("Code", DBNull.Value);
            }
            if (customerCounteragent.Address != null)
            {
                command.AddParameter("Address", customerCounteragent.Address);
            }
            else
            {
                command.AddParameter("Address", DBNull.Value);
            }
            if (customerCounteragent.AccountingReasonCode != null)
            {
                command.AddParameter("AccountingReasonCode", customerCounteragent.AccountingReasonCode);
            }
            else
            {
                command.AddParameter("AccountingReasonCode", DBNull.Value);
            }
            if (customerCounteragent.RecipientCode != null)
            {
                command.AddParameter("RecipientCode", customerCounteragent.RecipientCode);
            }
            else
            {
                command.AddParameter("RecipientCode", DBNull.Value);
            }
            if (customerCounteragent.PublicOrganizationProjectCode != null)
            {
                command.AddParameter("PublicOrganizationProjectCode", customerCounteragent.PublicOrganizationProjectCode);
            }
            else
            {
                command.AddParameter("PublicOrganizationProjectCode", DBNull.Value);
            }
            if (customerCounteragent.PublicOrganizationTenderCode != null)
            {
                command.AddParameter("PublicOrganizationTenderCode", customerCounteragent.PublicOrganizationTenderCode);
            }
            else
            {
                command.AddParameter("PublicOrganizationTenderCode", DBNull.Value);
            }
            if (customerCounteragent.FullAddressPostCode != null)
            {
                command.AddParameter("FullAddressPostCode", customerCounteragent.FullAddressPostCode);
            }
            else
            {
                command.AddParameter("FullAddressPostCode", DBNull.Value);
            }
            if (customerCounteragent.FullAddressCountry != null)
            {
                command.AddParameter("FullAddressCountry", customerCounteragent.FullAddressCountry);
            }
            else
            {
                command.AddParameter("FullAddressCountry", DBNull.Value);
            }
            if (customerCounteragent.FullAddressRegion != null)
            {
                command.AddParameter("FullAddressRegion", customerCounteragent.FullAddressRegion);
            }
            else
            {
                command.AddParameter("FullAddressRegion", DBNull.Value);
            }
            if (customerCounteragent.FullAddressCity != null)
            {
                command.AddParameter("FullAddressCity", customerCounteragent.FullAddressCity);
            }
            else
            {
                command.AddParameter("FullAddressCity", DBNull.Value);
            }
            if (customerCounteragent.FullAddressStreet != null)
            {
                command.AddParameter("FullAddressStreet", customerCounteragent.FullAddressStreet);
            }
            else
            {
                command.AddParameter("FullAddressStreet", DBNull.Value);
            }
            if (customerCounteragent.FullAddressHouse != null)
            {
                command.AddParameter("FullAddressHouse", customerCounteragent.FullAddressHouse);
            }
            else
            {
                command.AddParameter("FullAddressHouse", DBNull.Value);
            }
            if (customerCounteragent.FinanciallyResponsiblePerson != null)
            {
                command.AddParameter("FinanciallyResponsiblePerson", customerCounteragent.FinanciallyResponsiblePerson);
            }
            else
            {
                command.AddParameter("FinanciallyResponsiblePerson", DBNull.Value);
            }
            // Because the WHERE clause filters on CustomerId alone, every row with that id is
            // overwritten if more than one exists.
            return command.ExecuteNonQueryChecked();
        }

        #endregion

        #region Nested classes

        /// <summary>
        /// Holds the ordinal of each Counteragents column as found by name in one reader. The
        /// constructor resolves all fifteen names, so it fails at the first missing column rather
        /// than leaving a field unset, and the readonly fields cannot change after construction.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            #region Constructors

            public ColumnIndicesContainer(IDataRecord record)
            {
                CustomerId = record.GetOrdinal("CustomerId");
                Name = record.GetOrdinal("Name");
                Code = record.GetOrdinal("Code");
                Address = record.GetOrdinal("Address");
                AccountingReasonCode = record.GetOrdinal("AccountingReasonCode");
                RecipientCode = record.GetOrdinal("RecipientCode");
                PublicOrganizationProjectCode = record.GetOrdinal("PublicOrganizationProjectCode");
                PublicOrganizationTenderCode = record.GetOrdinal("PublicOrganizationTenderCode");
                FullAddressPostCode = record.GetOrdinal("FullAddressPostCode");
                FullAddressCountry = record.GetOrdinal("FullAddressCountry");
                FullAddressRegion = record.GetOrdinal("FullAddressRegion");
                FullAddressCity = record.GetOrdinal("FullAddressCity");
                FullAddressStreet = record.GetOrdinal("FullAddressStreet");
                FullAddressHouse = record.GetOrdinal("FullAddressHouse");
                FinanciallyResponsiblePerson = record.GetOrdinal("FinanciallyResponsiblePerson");
            }

            #endregion
            
            #region Instance fields and properties

            /// <summary>
            /// Resolved along with the other columns; Read does not use it.
            /// </summary>
            public readonly int CustomerId;
            public readonly int Name;
            public readonly int Code;
            public readonly int Address;
            public readonly int AccountingReasonCode;
            public readonly int RecipientCode;
            public readonly int PublicOrganizationProjectCode;
            public readonly int PublicOrganizationTenderCode;
            public readonly int FullAddressPostCode;
            public readonly int FullAddressCountry;
            public readonly int FullAddressRegion;
            public readonly int FullAddressCity;
            public readonly int FullAddressStreet;
            public readonly int FullAddressHouse;
            public readonly int FinanciallyResponsiblePerson;

            #endregion
        }

        #endregion
    }
}
