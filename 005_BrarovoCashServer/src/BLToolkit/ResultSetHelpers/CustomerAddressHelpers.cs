/*
 * Maps rows of the Addresses table in a SQL Server Compact database to Address objects and back,
 * using column positions cached once instead of looking up names on every row. ReadAll opens the
 * whole table directly, fills the position cache from its first result set and turns each row into
 * an Address through Read. Insert, Update and UpdateOrInsert write through an updatable
 * SqlCeResultSet that the caller supplies, and they use the same static cache, so
 * EnsureColumnIndices or ReadAll must run before them or ColumnIndices throws. UpdateOrInsert
 * makes a customer's stored rows match a list by position: it overwrites rows, deletes surplus
 * rows and appends missing ones.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;

using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    /// <summary>
    /// Holds only static members, and the position cache it keeps is shared by every caller in the
    /// process.
    /// </summary>
    internal static class CustomerAddressHelpers
    {
        /// <summary>
        /// ReadAll opens the table by this name through TableDirect access, so it must be the exact
        /// table name and not a query.
        /// </summary>
        public const string TableName = "Addresses";

        /// <summary>
        /// Exposed for callers; nothing in this class reads it.
        /// </summary>
        public const string PkIndexName = "PK_Addresses";

        /// <summary>
        /// Snapshot of column positions, looked up once by name so that each row read or write can
        /// index by integer.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int CustomerId;
            public readonly int Line1;
            public readonly int Line2;
            public readonly int House;
            public readonly int Building;
            public readonly int Flat;
            public readonly int Entrance;
            public readonly int Floor;
            public readonly int Doorphone;
            public readonly int Index;
            public readonly int ExternalCartographyId;
            public readonly int AdditionalInfo;
            public readonly int StreetId;
            public readonly int Region;
            public readonly int IsMain;

            /// <summary>
            /// GetOrdinal throws if a named column is absent, so a table without one of these
            /// columns fails here on first use rather than on a later row.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                CustomerId = resultSet.GetOrdinal("CustomerId");
                Line1 = resultSet.GetOrdinal("Line1");
                Line2 = resultSet.GetOrdinal("Line2");
                House = resultSet.GetOrdinal("House");
                Building = resultSet.GetOrdinal("Building");
                Flat = resultSet.GetOrdinal("Flat");
                Entrance = resultSet.GetOrdinal("Entrance");
                Floor = resultSet.GetOrdinal("Floor");
                Doorphone = resultSet.GetOrdinal("Doorphone");
                Index = resultSet.GetOrdinal("Index");
                ExternalCartographyId = resultSet.GetOrdinal("ExternalCartographyId");
                AdditionalInfo = resultSet.GetOrdinal("AdditionalInfo");
                StreetId = resultSet.GetOrdinal("StreetId");
                // The Region field is backed by the column named RegionId, unlike the other
                // fields, whose names match their columns.
                Region = resultSet.GetOrdinal("RegionId");
                IsMain = resultSet.GetOrdinal("IsMain");
            }
        }

        /// <summary>
        /// Null until EnsureColumnIndices runs; once set it is never replaced, so every later
        /// result set is assumed to have the same column layout.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Guards every read and write against running before any result set has filled the cache.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                    throw new InvalidOperationException(
                        "Column indices for CustomerAddress haven't been initialized yet.");
                return columnIndices;
            }
        }

        /// <summary>
        /// Only the first call does any work; later calls return at once, even when given a result
        /// set with a different layout.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            if (columnIndices != null)
                return;

            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        /// <summary>
        /// Builds one Address from the row the record is positioned on. Nullable columns are tested
        /// with IsDBNull and become null; House, StreetId and IsMain are read without that test, so
        /// those columns are expected to hold a value. The stored region Guid is turned back into
        /// an IRegion through the mapping schema and the supplied context. CustomerId is not read,
        /// so the result does not say which customer owns it.
        /// </summary>
        public static Address Read(IDataRecord record, 
            IDeserializationContext deserializationContext)
        {
            if (record == null)
                throw new ArgumentNullException("record");
            if (deserializationContext == null)
                throw new ArgumentNullException("deserializationContext");

            return new Address
                (
                record.IsDBNull(ColumnIndices.Line1) ? null : record.GetString(ColumnIndices.Line1),
                record.IsDBNull(ColumnIndices.Line2) ? null : record.GetString(ColumnIndices.Line2),
                record.GetString(ColumnIndices.House),
                record.IsDBNull(ColumnIndices.Building) ? null : record.GetString(ColumnIndices.Building),
                record.IsDBNull(ColumnIndices.Flat) ? null : record.GetString(ColumnIndices.Flat),
                record.IsDBNull(ColumnIndices.Entrance) ? null : record.GetString(ColumnIndices.Entrance),
                record.IsDBNull(ColumnIndices.Floor) ? null : record.GetString(ColumnIndices.Floor),
                record.IsDBNull(ColumnIndices.Doorphone) ? null : record.GetString(ColumnIndices.Doorphone),
                record.IsDBNull(ColumnIndices.Index) ? null : record.GetString(ColumnIndices.Index),
                record.IsDBNull(ColumnIndices.ExternalCartographyId) ? null : record.GetString(ColumnIndices.ExternalCartographyId),
                record.IsDBNull(ColumnIndices.AdditionalInfo) ? null : record.GetString(ColumnIndices.AdditionalInfo),
                record.GetGuid(ColumnIndices.StreetId),
                record.IsDBNull(ColumnIndices.Region) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IRegion>(record.GetGuid(ColumnIndices.Region), deserializationContext),
                record.GetBoolean(ColumnIndices.IsMain)
                );
        }

        /// <summary>
        /// Creates a command on the connection, hands it to the command overload and disposes the
        /// command once the list is built.
        /// </summary>
        public static IReadOnlyList<Address> ReadAll(SqlCeConnection connection,
            IDeserializationContext deserializationContext)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");
            if (deserializationContext == null)
                throw new ArgumentNullException("deserializationContext");

            using (var command = connection.CreateCommand())
                return ReadAll(command, deserializationContext);
        }

        /// <summary>
        /// Returns every row of the table, for all customers, in the order the table yields them;
        /// an empty table gives an empty list.
        /// </summary>
        public static IReadOnlyList<Address> ReadAll(SqlCeCommand command,
            IDeserializationContext deserializationContext)
        {
            if (command == null)
                throw new ArgumentNullException("command");
            if (deserializationContext == null)
                throw new ArgumentNullException("deserializationContext");

            // Clears any transaction left on a reused command so that the read runs outside it.
            command.Transaction = null;
            // TableDirect opens the table named in CommandText directly, without SQL text.
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var addresses = new List<Address>();

            // ResultSetOptions.None asks for neither an updatable nor a scrollable result set,
            // which is enough for one forward pass.
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                // Must come before the first Read call, because Read depends on the cached
                // positions.
                EnsureColumnIndices(resultSet);

                while (resultSet.Read())
                    addresses.Add(Read(resultSet, deserializationContext));
            }

            return addresses;
        }

        /// <summary>
        /// Appends a new row for the customer through the given updatable result set. For each
        /// optional field a null value writes the column default through SetDefault instead of a
        /// value, while House, StreetId and IsMain are always written. The region is stored only as
        /// its Id Guid, which Read converts back into an IRegion.
        /// </summary>
        public static void Insert(Address customerAddress, Guid customerId, SqlCeResultSet resultSet)
        {
            if (customerAddress == null)
                throw new ArgumentNullException("customerAddress");
            if (resultSet == null)
                throw new ArgumentNullException("resultSet");

            var record = resultSet.CreateRecord();

            // The owner link is written only on insert; Update leaves it unchanged.
            record.SetGuid(ColumnIndices.CustomerId, customerId);
            if (customerAddress.Line1 != null)
                record.SetString(ColumnIndices.Line1, customerAddress.Line1);
            else
                record.SetDefault(ColumnIndices.Line1);

            if (customerAddress.Line2 != null)
                record.SetString(ColumnIndices.Line2, customerAddress.Line2);
            else
                record.SetDefault(ColumnIndices.Line2);

            record.SetString(ColumnIndices.House, customerAddress.House);

            if (customerAddress.Building != null)
                record.SetString(ColumnIndices.Building, customerAddress.Building);
            else
                record.SetDefault(ColumnIndices.Building);

            if (customerAddress.Flat != null)
                record.SetString(ColumnIndices.Flat, customerAddress.Flat);
            else
                record.SetDefault(ColumnIndices.Flat);

            if (customerAddress.Entrance != null)
                record.SetString(ColumnIndices.Entrance, customerAddress.Entrance);
            else
                record.SetDefault(ColumnIndices.Entrance);

            if (customerAddress.Floor != null)
                record.SetString(ColumnIndices.Floor, customerAddress.Floor);
            else
                record.SetDefault(ColumnIndices.Floor);

            if (customerAddress.Doorphone != null)
                record.SetString(ColumnIndices.Doorphone, customerAddress.Doorphone);
            else
                record.SetDefault(ColumnIndices.Doorphone);

            if (customerAddress.Index != null)
                record.SetString(ColumnIndices.Index, customerAddress.Index);
            else
                record.SetDefault(ColumnIndices.Index);

            if (customerAddress.ExternalCartographyId != null)
                record.SetString(ColumnIndices.ExternalCartographyId, customerAddress.ExternalCartographyId);
            else
                record.SetDefault(ColumnIndices.ExternalCartographyId);

            if (customerAddress.AdditionalInfo != null)
                record.SetString(ColumnIndices.AdditionalInfo, customerAddress.AdditionalInfo);
            else
                record.SetDefault(ColumnIndices.AdditionalInfo);

            record.SetGuid(ColumnIndices.StreetId, customerAddress.StreetId);

            if (customerAddress.Region != null)
                record.SetGuid(ColumnIndices.Region, customerAddress.Region.Id);
            else
                record.SetDefault(ColumnIndices.Region);

            record.SetBoolean(ColumnIndices.IsMain, customerAddress.IsMain);

            // The row enters the table only here, after every column of the detached record has
            // been filled.
            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Overwrites the row the result set is currently positioned on, with the same
        /// null-to-default rule as Insert, and then commits it with UpdateChecked. CustomerId is
        /// not touched, so the row stays with its owner.
        /// </summary>
        public static void Update(Address customerAddress, SqlCeResultSet record)
        {
            if (customerAddress == null)
                throw new ArgumentNullException("customerAddress");
            if (record == null)
                throw new ArgumentNullException("record");

            if (customerAddress.Line1 != null)
                record.SetString(ColumnIndices.Line1, customerAddress.Line1);
            else
                record.SetDefault(ColumnIndices.Line1);

            if (customerAddress.Line2 != null)
                record.SetString(ColumnIndices.Line2, customerAddress.Line2);
            else
                record.SetDefault(ColumnIndices.Line2);

            record.SetString(ColumnIndices.House, customerAddress.House);

            if (customerAddress.Building != null)
                record.SetString(ColumnIndices.Building, customerAddress.Building);
            else
                record.SetDefault(ColumnIndices.Building);

            if (customerAddress.Flat != null)
                record.SetString(ColumnIndices.Flat, customerAddress.Flat);
            else
                record.SetDefault(ColumnIndices.Flat);

            if (customerAddress.Entrance != null)
                record.SetString(ColumnIndices.Entrance, customerAddress.Entrance);
            else
                record.SetDefault(ColumnIndices.Entrance);

            if (customerAddress.Floor != null)
                record.SetString(ColumnIndices.Floor, customerAddress.Floor);
            else
                record.SetDefault(ColumnIndices.Floor);

            if (customerAddress.Doorphone != null)
                record.SetString(ColumnIndices.Doorphone, customerAddress.Doorphone);
            else
                record.SetDefault(ColumnIndices.Doorphone);

            if (customerAddress.Index != null)
                record.SetString(ColumnIndices.Index, customerAddress.Index);
            else
                record.SetDefault(ColumnIndices.Index);

            if (customerAddress.ExternalCartographyId != null)
                record.SetString(ColumnIndices.ExternalCartographyId, customerAddress.ExternalCartographyId);
            else
                record.SetDefault(ColumnIndices.ExternalCartographyId);

            if (customerAddress.AdditionalInfo != null)
                record.SetString(ColumnIndices.AdditionalInfo, customerAddress.AdditionalInfo);
            else
                record.SetDefault(ColumnIndices.AdditionalInfo);

            record.SetGuid(ColumnIndices.StreetId, customerAddress.StreetId);

            if (customerAddress.Region != null)
                record.SetGuid(ColumnIndices.Region, customerAddress.Region.Id);
            else
                record.SetDefault(ColumnIndices.Region);
            
            record.SetBoolean(ColumnIndices.IsMain, customerAddress.IsMain);

            record.UpdateChecked();
        }

        /// <summary>
        /// Syncs a customer's stored rows with the list by position. Example: 3 stored rows and a
        /// list of 2 give two updates and one delete; 1 stored row and a list of 3 give one update
        /// and two inserts; an empty list deletes every stored row. The result set must be
        /// updatable and opened over an index keyed by CustomerId for Seek to find the rows, and
        /// the position cache must already be filled.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyList<Address> customerAddresses, Guid customerId,
            SqlCeResultSet resultSet)
        {
            if (customerAddresses == null)
                throw new ArgumentNullException("customerAddresses");
            if (resultSet == null)
                throw new ArgumentNullException("resultSet");

            // Counts list entries already written onto stored rows; it is also the index of the
            // next entry to use.
            var processedCount = 0;

            // When no row matches, nothing is updated or deleted, and the whole list is inserted
            // below.
            if (resultSet.Seek(DbSeekOptions.FirstEqual, customerId))
            {
                while (resultSet.Read())
                {
                    // read is not limited to the equality range
                    if (resultSet.GetGuid(ColumnIndices.CustomerId) != customerId)
                        break;

                    // Once every list entry has a row, any further rows of this customer are
                    // surplus and are removed.
                    if (processedCount == customerAddresses.Count)
                        resultSet.Delete();
                    else
                    {
                        Update(customerAddresses[processedCount], resultSet);
                        processedCount++;
                    }
                }
            }

            // Entries left over after the stored rows ran out are appended; the loop does nothing
            // when processedCount already equals Count.
            for (var i = processedCount; i < customerAddresses.Count; i++)
                Insert(customerAddresses[i], customerId, resultSet);
        }
    }
}
