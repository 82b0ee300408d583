/*
 * Maps rows of the Counteragents table to Counteragent objects and writes them back with
 * hand-written ADO.NET SQL, keyed by the owning customer's Guid. ReadAll selects the whole table
 * and uses EnsureColumnIndices to fill a static cache of column ordinals from the first reader. It
 * then passes each row to Read, which depends on that cache. Insert adds a row for a customer and
 * Update rewrites the rows whose CustomerId matches; both take over a caller-supplied command and
 * replace its text and parameters, so the command can be reused. Every mapped value is a nullable
 * string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    internal static class CustomerCounteragentHelpers
    {
        internal const string TableName = "Counteragents";
        internal const string PkIndexName = "PK_Counteragents";

        /// <summary>
        /// Filled once and never refreshed, so a later reader whose columns sit in other positions
        /// would be read with the first reader's ordinals.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;
        /// <summary>
        /// Makes Read fail with InvalidOperationException when it is reached before
        /// EnsureColumnIndices has run.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices {
            get {
                return columnIndices ?? throw new InvalidOperationException("Column indices for CustomerCounteragent haven't been initialized yet.");
            }
        }

        /// <summary>
        /// Only the first call does any work. If the record lacks one of the fifteen columns, the
        /// container constructor throws before the assignment, the cache stays null and the next
        /// call tries again.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices == null) {
                columnIndices = new ColumnIndicesContainer(record);
            }
        }

        /// <summary>
        /// Needs no deserialization context because all fourteen mapped columns are text, and each
        /// DBNull becomes null. CustomerId is not passed into the Counteragent that is built.
        /// </summary>
        internal static Counteragent Read(IDataRecord record)
        {
            if (record == null) {
                throw new ArgumentNullException(nameof(record));
            }

            // Arguments are positional and must follow the Counteragent constructor's parameter
            // order; two swapped text columns would still compile and fill the wrong properties.
            return new Counteragent(
                record.IsDBNull(ColumnIndices.Name) ? null : record.GetString(ColumnIndices.Name),
                record.IsDBNull(ColumnIndices.Code) ? null : record.GetString(ColumnIndices.Code),
                record.IsDBNull(ColumnIndices.Address) ? null : record.GetString(ColumnIndices.Address),
                record.IsDBNull(ColumnIndices.AccountingReasonCode) ? null : record.GetString(ColumnIndices.AccountingReasonCode),
                record.IsDBNull(ColumnIndices.RecipientCode) ? null : record.GetString(ColumnIndices.RecipientCode),
                record.IsDBNull(ColumnIndices.PublicOrganizationProjectCode) ? null : record.GetString(ColumnIndices.PublicOrganizationProjectCode),
                record.IsDBNull(ColumnIndices.PublicOrganizationTenderCode) ? null : record.GetString(ColumnIndices.PublicOrganizationTenderCode),
                record.IsDBNull(ColumnIndices.FullAddressPostCode) ? null : record.GetString(ColumnIndices.FullAddressPostCode),
                record.IsDBNull(ColumnIndices.FullAddressCountry) ? null : record.GetString(ColumnIndices.FullAddressCountry),
                record.IsDBNull(ColumnIndices.FullAddressRegion) ? null : record.GetString(ColumnIndices.FullAddressRegion),
                record.IsDBNull(ColumnIndices.FullAddressCity) ? null : record.GetString(ColumnIndices.FullAddressCity),
                record.IsDBNull(ColumnIndices.FullAddressStreet) ? null : record.GetString(ColumnIndices.FullAddressStreet),
                record.IsDBNull(ColumnIndices.FullAddressHouse) ? null : record.GetString(ColumnIndices.FullAddressHouse),
                record.IsDBNull(ColumnIndices.FinanciallyResponsiblePerson) ? null : record.GetString(ColumnIndices.FinanciallyResponsiblePerson));
        }

        /// <summary>
        /// Creates a command for the connection, delegates to the command overload, and disposes
        /// the command once the list is returned.
        /// </summary>
        internal static IReadOnlyList<Counteragent> ReadAll(IDbConnection connection)
        {
            if (connection == null) {
                throw new ArgumentNullException(nameof(connection));
            }

            using (var command = connection.CreateCommand()) {
                return ReadAll(command);
            }
        }

        /// <summary>
        /// Returns every row as a list, empty when the table has no rows. The ordinals are still
        /// cached because they come from the reader's schema rather than from a row.
        /// </summary>
        internal static IReadOnlyList<Counteragent> ReadAll(IDbCommand command)
        {
            if (command == null) {
                throw new ArgumentNullException(nameof(command));
            }

            // Detaches any transaction the command carried from earlier use before the SELECT
            // runs.
            command.Transaction = null;
            // Parameters left on the command are not cleared here; the query references none of
            // them.
            command.CommandText = @"SELECT * FROM [Counteragents]";
            var result = new List<Counteragent>();

            using (var reader = command.ExecuteReader()) {
                // Has to come before the first Read call, which reaches the ordinals through
                // ColumnIndices.
                EnsureColumnIndices(reader);
                while (reader.Read()) {
                    // Each iteration copies the current row into a new object, so the list holds
                    // no reference to the reader once it is disposed.
                    result.Add(Read(reader));
                }
                return result;
            }
        }

        /// <summary>
        /// Writes one new row tying the counteragent to customerId on a command that must already
        /// be bound to a connection, and any transaction with it; text and parameters from earlier
        /// calls are replaced.
        /// </summary>
        internal static int Insert(Counteragent customerCounteragent, Guid customerId, IDbCommand command)
        {
            if (customerCounteragent == null) {
                throw new ArgumentNullException(nameof(customerCounteragent));
            }

            if (command == null) {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = @"INSERT INTO [Counteragents] ([CustomerId], [Name], [Code], [Address], [AccountingReasonCode], [RecipientCode], [PublicOrganizationProjectCode], [PublicOrganizationTenderCode], [FullAddressPostCode], [FullAddressCountry], [FullAddressRegion], [FullAddressCity], [FullAddressStreet], [FullAddressHouse], [FinanciallyResponsiblePerson]) VALUES (@CustomerId, @Name, @Code, @Address, @AccountingReasonCode, @RecipientCode, @PublicOrganizationProjectCode, @PublicOrganizationTenderCode, @FullAddressPostCode, @FullAddressCountry, @FullAddressRegion, @FullAddressCity, @FullAddressStreet, @FullAddressHouse, @FinanciallyResponsiblePerson)";
            // Removes parameters from the command's previous statement so the fifteen names below
            // are not added twice.
            command.Parameters.Clear();

            command.AddParameter("CustomerId", customerId);
            // The cast to object makes ?? yield DBNull.Value for a null property, so a null Name
            // is stored as SQL NULL; every field below repeats this pattern.
            command.AddParameter("Name", (object)customerCounteragent.Name ?? DBNull.Value);
            command.AddParameter("Code", (object)customerCounteragent.Code ?? DBNull.Value);
            command.AddParameter("Address", (object)customerCounteragent.Address ?? DBNull.Value);
            command.AddParameter("AccountingReasonCode", (object)customerCounteragent.AccountingReasonCode ?? DBNull.Value);
            command.AddParameter("RecipientCode", (object)customerCounteragent.RecipientCode ?? DBNull.Value);
            command.AddParameter("PublicOrganizationProjectCode", (object)customerCounteragent.PublicOrganizationProjectCode ?? DBNull.Value);
            command.AddParameter("PublicOrganizationTenderCode", (object)customerCounteragent.PublicOrganizationTenderCode ?? DBNull.Value);
            command.AddParameter("FullAddressPostCode", (object)customerCounteragent.FullAddressPostCode ?? DBNull.Value);
            command.AddParameter("FullAddressCountry", (object)customerCounteragent.FullAddressCountry ?? DBNull.Value);
            command.AddParameter("FullAddressRegion", (object)customerCounteragent.FullAddressRegion ?? DBNull.Value);
            command.AddParameter("FullAddressCity", (object)customerCounteragent.FullAddressCity ?? DBNull.Value);
            command.AddParameter("FullAddressStreet", (object)customerCounteragent.FullAddressStreet ?? DBNull.Value);
            command.AddParameter("FullAddressHouse", (object)customerCounteragent.FullAddressHouse ?? DBNull.Value);
            command.AddParameter("FinanciallyResponsiblePerson", (object)customerCounteragent.FinanciallyResponsiblePerson ?? DBNull.Value);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Writes the same fourteen text fields as Insert to the given customer's row (a customer
        /// has one counteragent). The owning customer's key is not rewritten.
        /// </summary>
        internal static int Update(Counteragent customerCounteragent, Guid customerId, IDbCommand command)
        {
            if (customerCounteragent == null) {
                throw new ArgumentNullException(nameof(customerCounteragent));
            }

            if (command == null) {
                throw new ArgumentNullException(nameof(command));
            }

            // The WHERE clause matches on CustomerId, so every row with that key receives the new
            // values. When no row matches, the statement changes nothing and the SQL itself raises
            // no error.
            command.CommandText = @"UPDATE [Counteragents] SET [Name]=@Name, [Code]=@Code, [Address]=@Address, [AccountingReasonCode]=@AccountingReasonCode, [RecipientCode]=@RecipientCode, [PublicOrganizationProjectCode]=@PublicOrganizationProjectCode, [PublicOrganizationTenderCode]=@PublicOrganizationTenderCode, [FullAddressPostCode]=@FullAddressPostCode, [FullAddressCountry]=@FullAddressCountry, [FullAddressRegion]=@FullAddressRegion, [FullAddressCity]=@FullAddressCity, [FullAddressStreet]=@FullAddressStreet, [FullAddressHouse]=@FullAddressHouse, [FinanciallyResponsiblePerson]=@FinanciallyResponsiblePerson WHERE [CustomerId]=@CustomerId";
            command.Parameters.Clear();

            // Bound first, this key is referenced only in the WHERE clause and never in the SET
            // list.
            command.AddParameter("CustomerId", customerId);

            // Each null text property is bound as DBNull.Value, so an Update can clear a stored
            // value to SQL NULL.
            command.AddParameter("Name", (object)customerCounteragent.Name ?? DBNull.Value);
            command.AddParameter("Code", (object)customerCounteragent.Code ?? DBNull.Value);
            command.AddParameter("Address", (object)customerCounteragent.Address ?? DBNull.Value);
            command.AddParameter("AccountingReasonCode", (object)customerCounteragent.AccountingReasonCode ?? DBNull.Value);
            command.AddParameter("RecipientCode", (object)customerCounteragent.RecipientCode ?? DBNull.Value);
            command.AddParameter("PublicOrganizationProjectCode", (object)customerCounteragent.PublicOrganizationProjectCode ?? DBNull.Value);
            command.AddParameter("PublicOrganizationTenderCode", (object)customerCounteragent.PublicOrganizationTenderCode ?? DBNull.Value);
            command.AddParameter("FullAddressPostCode", (object)customerCounteragent.FullAddressPostCode ?? DBNull.Value);
            command.AddParameter("FullAddressCountry", (object)customerCounteragent.FullAddressCountry ?? DBNull.Value);
            command.AddParameter("FullAddressRegion", (object)customerCounteragent.FullAddressRegion ?? DBNull.Value);
            command.AddParameter("FullAddressCity", (object)customerCounteragent.FullAddressCity ?? DBNull.Value);
            command.AddParameter("FullAddressStreet", (object)customerCounteragent.FullAddressStreet ?? DBNull.Value);
            command.AddParameter("FullAddressHouse", (object)customerCounteragent.FullAddressHouse ?? DBNull.Value);
            command.AddParameter("FinanciallyResponsiblePerson", (object)customerCounteragent.FinanciallyResponsiblePerson ?? DBNull.Value);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Holds one ordinal per column, resolved by name once so that Read does no name lookup per
        /// row.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            internal readonly int CustomerId;
            internal readonly int Name;
            internal readonly int Code;
            internal readonly int Address;
            internal readonly int AccountingReasonCode;
            internal readonly int RecipientCode;
            internal readonly int PublicOrganizationProjectCode;
            internal readonly int PublicOrganizationTenderCode;
            internal readonly int FullAddressPostCode;
            internal readonly int FullAddressCountry;
            internal readonly int FullAddressRegion;
            internal readonly int FullAddressCity;
            internal readonly int FullAddressStreet;
            internal readonly int FullAddressHouse;
            internal readonly int FinanciallyResponsiblePerson;

            /// <summary>
            /// GetOrdinal throws when a column name is missing from the result set, so a renamed
            /// column fails on the first ReadAll instead of partway through the row loop.
            /// </summary>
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
        }
    }
}
