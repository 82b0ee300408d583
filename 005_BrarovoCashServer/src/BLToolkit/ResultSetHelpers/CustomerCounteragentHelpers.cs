/*
 * Maps rows of the Counteragents table in a SQL Server Compact database to Counteragent objects
 * and back, through column positions cached in a static container. ReadAll opens the table
 * directly, fills that cache from the first result set it sees and builds one Counteragent per row
 * with Read. Insert, Update and UpdateOrInsert write through an updatable SqlCeResultSet from the
 * caller and read the same cache, so they need EnsureColumnIndices or ReadAll to have run first.
 * UpdateOrInsert walks a customer's stored rows in index order and pairs them with list entries by
 * position, then deletes or appends to make the counts match.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;

using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    /// <summary>
    /// Keeps all state in one static field, so the cache is shared across every caller in the
    /// process.
    /// </summary>
    internal static class CustomerCounteragentHelpers
    {
        /// <summary>
        /// Used as CommandText for TableDirect access, so it has to name the table itself.
        /// </summary>
        public const string TableName = "Counteragents";

        /// <summary>
        /// Exposed for callers; no member of this class uses it.
        /// </summary>
        public const string PkIndexName = "PK_Counteragents";

        /// <summary>
        /// Holds the ordinal of each column, found once by name so that per-row access can use
        /// integer positions.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            /// <summary>
            /// Used to write and to match the owning customer; Read does not use it.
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

            /// <summary>
            /// Each GetOrdinal call throws if its column is missing, so a table whose layout lacks
            /// a column fails while the cache is being built.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                CustomerId = resultSet.GetOrdinal("CustomerId");
                Name = resultSet.GetOrdinal("Name");
                Code = resultSet.GetOrdinal("Code");
                Address = resultSet.GetOrdinal("Address");
                AccountingReasonCode = resultSet.GetOrdinal("AccountingReasonCode");
                RecipientCode = resultSet.GetOrdinal("RecipientCode");
                PublicOrganizationProjectCode = resultSet.GetOrdinal("PublicOrganizationProjectCode");
                PublicOrganizationTenderCode = resultSet.GetOrdinal("PublicOrganizationTenderCode");
                FullAddressPostCode = resultSet.GetOrdinal("FullAddressPostCode");
                FullAddressCountry = resultSet.GetOrdinal("FullAddressCountry");
                FullAddressRegion = resultSet.GetOrdinal("FullAddressRegion");
                FullAddressCity = resultSet.GetOrdinal("FullAddressCity");
                FullAddressStreet = resultSet.GetOrdinal("FullAddressStreet");
                FullAddressHouse = resultSet.GetOrdinal("FullAddressHouse");
            }
        }

        /// <summary>
        /// Stays null until EnsureColumnIndices first runs, and after that it is never rebuilt, so
        /// all later result sets must use the same column layout.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Throws InvalidOperationException instead of returning null, so a write attempted before
        /// any read fails with a clear message.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                    throw new InvalidOperationException(
                        "Column indices for CustomerCounteragent haven't been initialized yet.");
                return columnIndices;
            }
        }

        /// <summary>
        /// Idempotent: the first call builds the cache, and every later call returns without
        /// looking at the given result set.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            if (columnIndices != null)
                return;

            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        /// <summary>
        /// Turns the current row into a Counteragent. Name is read without an IsDBNull test, so
        /// that column is expected to hold a value; the other twelve string columns become null
        /// when they hold DBNull. The customer id is not read, so callers cannot tell from the
        /// result which customer a row belongs to.
        /// </summary>
        public static Counteragent Read(IDataRecord record)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            // Arguments follow the constructor's parameter order; swapping two of them would
            // silently put values into the wrong fields, since all are strings.
            return new Counteragent
                (
                record.GetString(ColumnIndices.Name),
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
                record.IsDBNull(ColumnIndices.FullAddressHouse) ? null : record.GetString(ColumnIndices.FullAddressHouse)
                );
        }

        /// <summary>
        /// Builds a command on the connection, passes it to the command overload and disposes it
        /// when that returns.
        /// </summary>
        public static IReadOnlyList<Counteragent> ReadAll(SqlCeConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");

            using (var command = connection.CreateCommand())
                return ReadAll(command);
        }

        /// <summary>
        /// Reads the whole table for every customer; an empty table returns an empty list rather
        /// than null.
        /// </summary>
        public static IReadOnlyList<Counteragent> ReadAll(SqlCeCommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            // Drops any transaction attached to a reused command so that the read is not tied to
            // it.
            command.Transaction = null;
            // TableDirect makes CommandText a table name, so the whole table is returned without a
            // query.
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            // Filled in the order the result set yields rows.
            var customerCounteragents = new List<Counteragent>();

            // ResultSetOptions.None gives a result set that is neither updatable nor scrollable,
            // which fits a single forward pass.
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                // Has to run before the loop, since Read looks up positions through ColumnIndices.
                EnsureColumnIndices(resultSet);

                // Each Read call moves to the next row and returns false after the last one, which
                // ends the loop.
                while (resultSet.Read())
                    customerCounteragents.Add(Read(resultSet));
            }

            return customerCounteragents;
        }

        /// <summary>
        /// Adds a new row for the customer through the given updatable result set. Name is always
        /// written; each other field writes its value when not null and otherwise sets the column
        /// default through SetDefault. The result set must be updatable and the position cache
        /// already filled.
        /// </summary>
        public static void Insert(Counteragent customerCounteragent, Guid customerId, SqlCeResultSet resultSet)
        {
            if (customerCounteragent == null)
                throw new ArgumentNullException("customerCounteragent");
            if (resultSet == null)
                throw new ArgumentNullException("resultSet");

            // CreateRecord gives a detached record shaped like the result set's columns; it is not
            // in the table until InsertChecked.
            var record = resultSet.CreateRecord();

            // Only Insert sets the owner; Update never changes it.
            record.SetGuid(ColumnIndices.CustomerId, customerId);

            // Written without a null test, unlike the optional fields that follow.
            record.SetString(ColumnIndices.Name, customerCounteragent.Name);

            // Null maps to SetDefault rather than SetString, so the column's default is stored,
            // which Read returns as null when that default is DBNull.
            if (customerCounteragent.Code != null)
                record.SetString(ColumnIndices.Code, customerCounteragent.Code);
            else
                record.SetDefault(ColumnIndices.Code);

            if (customerCounteragent.Address != null)
                record.SetString(ColumnIndices.Address, customerCounteragent.Address);
            else
                record.SetDefault(ColumnIndices.Address);

            if (customerCounteragent.AccountingReasonCode != null)
                record.SetString(ColumnIndices.AccountingReasonCode, customerCounteragent.AccountingReasonCode);
            else
                record.SetDefault(ColumnIndices.AccountingReasonCode);

            if (customerCounteragent.RecipientCode != null)
                record.SetString(ColumnIndices.RecipientCode, customerCounteragent.RecipientCode);
            else
                record.SetDefault(ColumnIndices.RecipientCode);

            if (customerCounteragent.PublicOrganizationProjectCode != null)
                record.SetString(ColumnIndices.PublicOrganizationProjectCode, customerCounteragent.PublicOrganizationProjectCode);
            else
                record.SetDefault(ColumnIndices.PublicOrganizationProjectCode);

            if (customerCounteragent.PublicOrganizationTenderCode != null)
                record.SetString(ColumnIndices.PublicOrganizationTenderCode, customerCounteragent.PublicOrganizationTenderCode);
            else
                record.SetDefault(ColumnIndices.PublicOrganizationTenderCode);

            if (customerCounteragent.FullAddressPostCode != null)
                record.SetString(ColumnIndices.FullAddressPostCode, customerCounteragent.FullAddressPostCode);
            else
                record.SetDefault(ColumnIndices.FullAddressPostCode);

            if (customerCounteragent.FullAddressCountry != null)
                record.SetString(ColumnIndices.FullAddressCountry, customerCounteragent.FullAddressCountry);
            else
                record.SetDefault(ColumnIndices.FullAddressCountry);

            if (customerCounteragent.FullAddressRegion != null)
                record.SetString(ColumnIndices.FullAddressRegion, customerCounteragent.FullAddressRegion);
            else
                record.SetDefault(ColumnIndices.FullAddressRegion);

            if (customerCounteragent.FullAddressCity != null)
                record.SetString(ColumnIndices.FullAddressCity, customerCounteragent.FullAddressCity);
            else
                record.SetDefault(ColumnIndices.FullAddressCity);

            if (customerCounteragent.FullAddressStreet != null)
                record.SetString(ColumnIndices.FullAddressStreet, customerCounteragent.FullAddressStreet);
            else
                record.SetDefault(ColumnIndices.FullAddressStreet);

            if (customerCounteragent.FullAddressHouse != null)
                record.SetString(ColumnIndices.FullAddressHouse, customerCounteragent.FullAddressHouse);
            else
                record.SetDefault(ColumnIndices.FullAddressHouse);

            // Adds the filled record to the table as a new row.
            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Rewrites every column except CustomerId on the row the result set is currently
        /// positioned on, using the same null-to-default rule as Insert, and commits the change
        /// with UpdateChecked.
        /// </summary>
        public static void Update(Counteragent customerCounteragent, SqlCeResultSet record)
        {
            if (customerCounteragent == null)
                throw new ArgumentNullException("customerCounteragent");
            if (record == null)
                throw new ArgumentNullException("record");

            // Name is overwritten without a null test, as in Insert.
            record.SetString(ColumnIndices.Name, customerCounteragent.Name);

            if (customerCounteragent.Code != null)
                record.SetString(ColumnIndices.Code, customerCounteragent.Code);
            else
                record.SetDefault(ColumnIndices.Code);

            if (customerCounteragent.Address != null)
                record.SetString(ColumnIndices.Address, customerCounteragent.Address);
            else
                record.SetDefault(ColumnIndices.Address);

            if (customerCounteragent.AccountingReasonCode != null)
                record.SetString(ColumnIndices.AccountingReasonCode, customerCounteragent.AccountingReasonCode);
            else
                record.SetDefault(ColumnIndices.AccountingReasonCode);

            if (customerCounteragent.RecipientCode != null)
                record.SetString(ColumnIndices.RecipientCode, customerCounteragent.RecipientCode);
            else
                record.SetDefault(ColumnIndices.RecipientCode);

            if (customerCounteragent.PublicOrganizationProjectCode != null)
                record.SetString(ColumnIndices.PublicOrganizationProjectCode, customerCounteragent.PublicOrganizationProjectCode);
            else
                record.SetDefault(ColumnIndices.PublicOrganizationProjectCode);

            if (customerCounteragent.PublicOrganizationTenderCode != null)
                record.SetString(ColumnIndices.PublicOrganizationTenderCode, customerCounteragent.PublicOrganizationTenderCode);
            else
                record.SetDefault(ColumnIndices.PublicOrganizationTenderCode);

            if (customerCounteragent.FullAddressPostCode != null)
                record.SetString(ColumnIndices.FullAddressPostCode, customerCounteragent.FullAddressPostCode);
            else
                record.SetDefault(ColumnIndices.FullAddressPostCode);

            if (customerCounteragent.FullAddressCountry != null)
                record.SetString(ColumnIndices.FullAddressCountry, customerCounteragent.FullAddressCountry);
            else
                record.SetDefault(ColumnIndices.FullAddressCountry);

            if (customerCounteragent.FullAddressRegion != null)
                record.SetString(ColumnIndices.FullAddressRegion, customerCounteragent.FullAddressRegion);
            else
                record.SetDefault(ColumnIndices.FullAddressRegion);

            if (customerCounteragent.FullAddressCity != null)
                record.SetString(ColumnIndices.FullAddressCity, customerCounteragent.FullAddressCity);
            else
                record.SetDefault(ColumnIndices.FullAddressCity);

            if (customerCounteragent.FullAddressStreet != null)
                record.SetString(ColumnIndices.FullAddressStreet, customerCounteragent.FullAddressStreet);
            else
                record.SetDefault(ColumnIndices.FullAddressStreet);

            if (customerCounteragent.FullAddressHouse != null)
                record.SetString(ColumnIndices.FullAddressHouse, customerCounteragent.FullAddressHouse);
            else
                record.SetDefault(ColumnIndices.FullAddressHouse);

            // Without this call the values set above are not written to the current row.
            record.UpdateChecked();
        }

        /// <summary>
        /// Makes a customer's stored counteragents match the list by position. Example: with 2
        /// stored rows and a list of 4, both rows are overwritten by entries 0 and 1 and entries 2
        /// and 3 are inserted; with 4 stored rows and a list of 1, the first row is overwritten and
        /// the other three deleted. The result set must be updatable, opened over an index keyed by
        /// CustomerId, and the column cache must be filled.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyList<Counteragent> customerCounteragents, Guid customerId,
            SqlCeResultSet resultSet)
        {
            if (customerCounteragents == null)
                throw new ArgumentNullException("customerCounteragents");
            if (resultSet == null)
                throw new ArgumentNullException("resultSet");

            // Number of list entries written onto stored rows so far; also the index of the next
            // entry.
            var processedCount = 0;

            // FirstEqual positions on the first index entry equal to customerId; when none exists,
            // the block is skipped and every entry is inserted.
            if (resultSet.Seek(DbSeekOptions.FirstEqual, customerId))
            {
                while (resultSet.Read())
                {
                    // read is not limited to the equality range
                    if (resultSet.GetGuid(ColumnIndices.CustomerId) != customerId)
                        break;

                    // Reached only after every list entry has been used, so remaining rows of this
                    // customer are deleted.
                    if (processedCount == customerCounteragents.Count)
                        resultSet.Delete();
                    else
                    {
                        // Entries are matched to stored rows in the order the index returns them.
                        Update(customerCounteragents[processedCount], resultSet);
                        // Advances only after an update; deletions leave the count unchanged so
                        // the check above keeps deleting.
                        processedCount++;
                    }
                }
            }

            // Starts where the updates stopped and appends each remaining entry; it does nothing
            // when the stored rows covered the whole list.
            for (var i = processedCount; i < customerCounteragents.Count; i++)
                Insert(customerCounteragents[i], customerId, resultSet);
        }
    }
}
