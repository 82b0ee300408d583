/*
 * Maps rows of the Addresses table to Address objects and writes Address objects back with
 * hand-written ADO.NET SQL. ReadAll selects the whole table and caches column ordinals once
 * through EnsureColumnIndices in a static ColumnIndicesContainer. It then hands each row to Read,
 * which depends on that cache and throws if it was never filled. Insert and Update take over a
 * caller-supplied command and replace its text and parameters on each call, so one command can
 * serve several writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    internal static class CustomerAddressHelpers
    {
        internal const string TableName = "Addresses";
        internal const string PkIndexName = "PK_Addresses";

        /// <summary>
        /// Null until EnsureColumnIndices first runs and never replaced afterwards, so every later
        /// reader must expose the same column layout as the first one seen.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;
        /// <summary>
        /// Read goes through this accessor, so calling Read before any EnsureColumnIndices fails
        /// with InvalidOperationException rather than a NullReferenceException.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices {
            get {
                return columnIndices ?? throw new InvalidOperationException("Column indices for CustomerAddress haven't been initialized yet.");
            }
        }

        /// <summary>
        /// Only the first call builds the cache; later calls ignore their record. Code that calls
        /// Read on its own reader, outside ReadAll, must call this with that reader first.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices == null) {
                columnIndices = new ColumnIndicesContainer(record);
            }
        }

        /// <summary>
        /// Text columns map DBNull to null, while StreetId and IsMain are read with no IsDBNull
        /// check. The region is stored as a Guid and turned into an IRegion through
        /// CashServerMappingSchema with the given deserialization context, which is why the context
        /// is required; a NULL RegionId gives a null region.
        /// </summary>
        internal static Address Read(IDataRecord record, IDeserializationContext deserializationContext)
        {
            if (record == null) {
                throw new ArgumentNullException(nameof(record));
            }

            if (deserializationContext == null) {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            // Values are positional and must follow the Address constructor's parameter order;
            // swapping two text columns would still compile and fill the wrong fields.
            return new Address(
                record.IsDBNull(ColumnIndices.Line1) ? null : record.GetString(ColumnIndices.Line1),
                record.IsDBNull(ColumnIndices.Line2) ? null : record.GetString(ColumnIndices.Line2),
                record.IsDBNull(ColumnIndices.House) ? null : record.GetString(ColumnIndices.House),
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
        /// Creates a command on the connection, delegates to the command overload and disposes the
        /// command after the list is built.
        /// </summary>
        internal static IReadOnlyList<Address> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
        {
            if (connection == null) {
                throw new ArgumentNullException(nameof(connection));
            }

            if (deserializationContext == null) {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            using (var command = connection.CreateCommand()) {
                return ReadAll(command, deserializationContext);
            }
        }

        /// <summary>
        /// An empty table yields an empty list, and the ordinals are still cached because they come
        /// from the reader's schema, not from a row.
        /// </summary>
        internal static IReadOnlyList<Address> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
        {
            if (command == null) {
                throw new ArgumentNullException(nameof(command));
            }

            if (deserializationContext == null) {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            // Detaches any transaction a reused command carried before the SELECT runs.
            command.Transaction = null;
            // Columns are later found by name, so the column order that SELECT * returns does not
            // matter.
            command.CommandText = @"SELECT * FROM [Addresses]";
            var result = new List<Address>();

            using (var reader = command.ExecuteReader()) {
                // Must come before the loop, since Read reaches the ordinals through
                // ColumnIndices.
                EnsureColumnIndices(reader);
                while (reader.Read()) {
                    result.Add(Read(reader, deserializationContext));
                }
                // Returning inside the using block disposes the reader only after every row has
                // been copied into the list.
                return result;
            }
        }

        /// <summary>
        /// Inserts one row owned by customerId through a command that must already be bound to a
        /// connection; its text and parameters are overwritten.
        /// </summary>
        internal static int Insert(Address customerAddress, Guid customerId, IDbCommand command)
        {
            if (customerAddress == null) {
                throw new ArgumentNullException(nameof(customerAddress));
            }

            if (command == null) {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = @"INSERT INTO [Addresses] ([CustomerId], [Line1], [Line2], [House], [Building], [Flat], [Entrance], [Floor], [Doorphone], [Index], [ExternalCartographyId], [AdditionalInfo], [StreetId], [RegionId], [IsMain]) VALUES (@CustomerId, @Line1, @Line2, @House, @Building, @Flat, @Entrance, @Floor, @Doorphone, @Index, @ExternalCartographyId, @AdditionalInfo, @StreetId, @RegionId, @IsMain)";
            // Drops parameters left by the command's previous use, so the names below are not
            // added twice.
            command.Parameters.Clear();

            command.AddParameter("CustomerId", customerId);
            // The cast to object lets ?? substitute DBNull.Value, so a null property is written as
            // SQL NULL; every optional text field repeats this.
            command.AddParameter("Line1", (object)customerAddress.Line1 ?? DBNull.Value);
            command.AddParameter("Line2", (object)customerAddress.Line2 ?? DBNull.Value);
            command.AddParameter("House", (object)customerAddress.House ?? DBNull.Value);
            command.AddParameter("Building", (object)customerAddress.Building ?? DBNull.Value);
            command.AddParameter("Flat", (object)customerAddress.Flat ?? DBNull.Value);
            command.AddParameter("Entrance", (object)customerAddress.Entrance ?? DBNull.Value);
            command.AddParameter("Floor", (object)customerAddress.Floor ?? DBNull.Value);
            command.AddParameter("Doorphone", (object)customerAddress.Doorphone ?? DBNull.Value);
            command.AddParameter("Index", (object)customerAddress.Index ?? DBNull.Value);
            command.AddParameter("ExternalCartographyId", (object)customerAddress.ExternalCartographyId ?? DBNull.Value);
            command.AddParameter("AdditionalInfo", (object)customerAddress.AdditionalInfo ?? DBNull.Value);
            command.AddParameter("StreetId", customerAddress.StreetId);
            // The key is read through IWithId<Guid>: a null region gives a null Guid? that becomes
            // DBNull.Value, while a non-null region that does not implement IWithId<Guid> makes
            // the cast throw InvalidCastException.
            command.AddParameter("RegionId", (object)((IWithId<Guid>)customerAddress.Region)?.Id ?? DBNull.Value);
            command.AddParameter("IsMain", customerAddress.IsMain);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Binds the same fourteen column values as Insert, leaving out CustomerId, on a command
        /// taken over the same way.
        /// </summary>
        internal static int Update(Address customerAddress, IDbCommand command)
        {
            if (customerAddress == null) {
                throw new ArgumentNullException(nameof(customerAddress));
            }

            if (command == null) {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = @"UPDATE [Addresses] SET [Line1]=@Line1, [Line2]=@Line2, [House]=@House, [Building]=@Building, [Flat]=@Flat, [Entrance]=@Entrance, [Floor]=@Floor, [Doorphone]=@Doorphone, [Index]=@Index, [ExternalCartographyId]=@ExternalCartographyId, [AdditionalInfo]=@AdditionalInfo, [StreetId]=@StreetId, [RegionId]=@RegionId, [IsMain]=@IsMain WHERE ";
            command.Parameters.Clear();

            command.AddParameter("Line1", (object)customerAddress.Line1 ?? DBNull.Value);
            command.AddParameter("Line2", (object)customerAddress.Line2 ?? DBNull.Value);
            command.AddParameter("House", (object)customerAddress.House ?? DBNull.Value);
            command.AddParameter("Building", (object)customerAddress.Building ?? DBNull.Value);
            command.AddParameter("Flat", (object)customerAddress.Flat ?? DBNull.Value);
            command.AddParameter("Entrance", (object)customerAddress.Entrance ?? DBNull.Value);
            command.AddParameter("Floor", (object)customerAddress.Floor ?? DBNull.Value);
            command.AddParameter("Doorphone", (object)customerAddress.Doorphone ?? DBNull.Value);
            command.AddParameter("Index", (object)customerAddress.Index ?? DBNull.Value);
            command.AddParameter("ExternalCartographyId", (object)customerAddress.ExternalCartographyId ?? DBNull.Value);
            command.AddParameter("AdditionalInfo", (object)customerAddress.AdditionalInfo ?? DBNull.Value);
            command.AddParameter("StreetId", customerAddress.StreetId);
            command.AddParameter("RegionId", (object)((IWithId<Guid>)customerAddress.Region)?.Id ?? DBNull.Value);
            command.AddParameter("IsMain", customerAddress.IsMain);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Holds one ordinal per column, resolved by name once so that Read does no name lookup per
        /// row.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            internal readonly int CustomerId;
            internal readonly int Line1;
            internal readonly int Line2;
            internal readonly int House;
            internal readonly int Building;
            internal readonly int Flat;
            internal readonly int Entrance;
            internal readonly int Floor;
            internal readonly int Doorphone;
            internal readonly int Index;
            internal readonly int ExternalCartographyId;
            internal readonly int AdditionalInfo;
            internal readonly int StreetId;
            /// <summary>
            /// Named Region but holds the ordinal of the RegionId column, which stores the region's
            /// Guid key.
            /// </summary>
            internal readonly int Region;
            internal readonly int IsMain;

            /// <summary>
            /// GetOrdinal throws when a name is absent from the result set, so a missing or renamed
            /// column fails here on the first read.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                CustomerId = record.GetOrdinal("CustomerId");
                Line1 = record.GetOrdinal("Line1");
                Line2 = record.GetOrdinal("Line2");
                House = record.GetOrdinal("House");
                Building = record.GetOrdinal("Building");
                Flat = record.GetOrdinal("Flat");
                Entrance = record.GetOrdinal("Entrance");
                Floor = record.GetOrdinal("Floor");
                Doorphone = record.GetOrdinal("Doorphone");
                Index = record.GetOrdinal("Index");
                ExternalCartographyId = record.GetOrdinal("ExternalCartographyId");
                AdditionalInfo = record.GetOrdinal("AdditionalInfo");
                StreetId = record.GetOrdinal("StreetId");
                Region = record.GetOrdinal("RegionId");
                IsMain = record.GetOrdinal("IsMain");
            }
        }
    }
}
