/*
 * Maps rows of the Streets table to Street entities and back using plain ADO.NET commands. ReadAll
 * runs SELECT * and passes each row to Read, which fetches columns by ordinals cached in a static
 * ColumnIndicesContainer. EnsureColumnIndices must have seen a reader before Read runs, or
 * ColumnIndices throws. Insert and TryUpdate fill a command the caller passes in with named
 * parameters. They write DBNull for a null Name, City or ExternalId and store City as its Id in
 * the CityId column. TryUpdate writes only when the street's revision compares above the given
 * timestamp pair, and it advances the caller's local revision counter.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Data.Entities.Common;
using Brarovo.Framework.Attributes.JetBrains;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over these methods instead of into them.
    /// </summary>
    [DebuggerStepThrough, SuppressMessage("ReSharper", "PartialTypeWithSinglePart")]
    internal static class StreetHelpers
    {
        public const string TableName = "Streets";
        public const string PkIndexName = "PK_Streets";

        /// <summary>
        /// Shared by every call in the process. EnsureColumnIndices sets it once and nothing resets
        /// it, so the ordinals from the first reader are reused for all later reads.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                // Read depends on this guard. If no EnsureColumnIndices call has run yet, Read
                // throws InvalidOperationException instead of reading by unset ordinals.
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for Street haven't been initialized yet.");
                }
                return columnIndices;
            }
        }

        [AssertionMethod]
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            // Later calls return here even if the record has a different column layout. Every
            // query whose rows go to Read must therefore return the Streets columns in the same
            // positions, as SELECT * on this table does.
            if (columnIndices != null) return;

            columnIndices = new ColumnIndicesContainer(record);
        }

        /// <summary>
        /// Reads the current row by the cached ordinals. A DBNull Name or ExternalId becomes null.
        /// The CityId guid is turned into an ICity through CashServerMappingSchema with the given
        /// context, and a DBNull CityId gives a null City.
        /// </summary>
        public static Street Read(IDataRecord record, IDeserializationContext deserializationContext)
        {
            if (record == null) throw new ArgumentNullException("record");
            if (deserializationContext == null) throw new ArgumentNullException("deserializationContext");

            var Id = record.GetGuid(ColumnIndices.Id);
            var LocalRevision = record.GetInt32(ColumnIndices.LocalRevision);
            var Timestamp = record.GetInt64(ColumnIndices.Timestamp);
            var TimestampId = record.GetGuid(ColumnIndices.TimestampId);
            var Name = record.IsDBNull(ColumnIndices.Name) ? null : record.GetString(ColumnIndices.Name);
            var IsDeleted = record.GetBoolean(ColumnIndices.IsDeleted);
            var IsKnownToRms = record.GetBoolean(ColumnIndices.IsKnownToRms);
            var City = record.IsDBNull(ColumnIndices.City) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.ICity>(record.GetGuid(ColumnIndices.City), deserializationContext);
            var ExternalId = record.IsDBNull(ColumnIndices.ExternalId) ? null : record.GetString(ColumnIndices.ExternalId);

            // The constructor takes IsDeleted and IsKnownToRms before Timestamp and TimestampId,
            // which is not the order the columns are read in above. Check the argument order when
            // adding fields.
            var result = new Street(Id, LocalRevision, IsDeleted, IsKnownToRms, Timestamp, TimestampId, Name, City, ExternalId);

            return result;
        }

        /// <summary>
        /// Creates a command on the connection, runs the command overload and then disposes the
        /// command. The list is filled completely before disposal.
        /// </summary>
        public static IReadOnlyList<Street> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
        {
            if (connection == null) throw new ArgumentNullException("connection");
            if (deserializationContext == null) throw new ArgumentNullException("deserializationContext");

            using (var command = connection.CreateCommand())
            {
                return ReadAll(command, deserializationContext);
            }
        }

        public static IReadOnlyList<Street> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
        {
            if (command == null) throw new ArgumentNullException("command");
            if (deserializationContext == null) throw new ArgumentNullException("deserializationContext");

            // Clearing Transaction runs the SELECT outside any transaction the command was bound
            // to.
            command.Transaction = null;
            command.CommandText = "SELECT * FROM [Streets]";
            var result = new List<Street>();
            using (var reader = command.ExecuteReader())
            {
                // Called before the first Read so that ColumnIndices is set even on the first
                // query of the process. An empty table still sets it and gives an empty list.
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    var entity = Read(reader, deserializationContext);
                    result.Add(entity);
                }
            }
            return result;
        }

        /// <summary>
        /// Reuses the given command, replacing its text and parameters but keeping its connection
        /// and transaction, so the caller decides which transaction the insert joins. Returns the
        /// value of ExecuteNonQueryChecked.
        /// </summary>
        public static int Insert(Street street, IDbCommand command)
        {
            if (street == null) throw new ArgumentNullException(nameof(street));
            if (command == null) throw new ArgumentNullException(nameof(command));

            command.CommandText = @"INSERT INTO [Streets] ([Id], [LocalRevision], [Timestamp], [TimestampId], [Name], [IsDeleted], [IsKnownToRms], [CityId], [ExternalId]) VALUES (@Id, @LocalRevision, @Timestamp, @TimestampId, @Name, @IsDeleted, @IsKnownToRms, @CityId, @ExternalId)";
            command.Parameters.Clear();

            command.AddParameter("Id", street.Id, null);
            command.AddParameter("LocalRevision", street.LocalRevision, null);
            command.AddParameter("Timestamp", street.Timestamp, null);
            command.AddParameter("TimestampId", street.TimestampId, null);
            // A null reference member is sent as DBNull.Value, which Read turns back into null.
            // The same applies to City and ExternalId below.
            if (street.Name != null)
            {
                command.AddParameter("Name", street.Name, null);
            }
            else
            {
                command.AddParameter("Name", DBNull.Value, null);
            }
            command.AddParameter("IsDeleted", street.IsDeleted, null);
            command.AddParameter("IsKnownToRms", street.IsKnownToRms, null);
            if (street.City != null)
            {
                // Only the city's Id is stored, and Read rebuilds the ICity from this guid.
                command.AddParameter("CityId", street.City.Id, null);
            }
            else
            {
                command.AddParameter("CityId", DBNull.Value, null);
            }
            if (street.ExternalId != null)
            {
                command.AddParameter("ExternalId", street.ExternalId, null);
            }
            else
            {
                command.AddParameter("ExternalId", DBNull.Value, null);
            }

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Writes only when the street's CommonRevision compares greater than a
        /// CommonEntityRevision built from timestamp and timestampId. Otherwise it returns false,
        /// writes nothing and leaves localRevision unchanged. On the write path the counter is
        /// incremented first and stored on the street: with localRevision 41, both the street and
        /// the caller's variable become 42. True is returned after execution without looking at the
        /// row count.
        /// </summary>
        public static bool TryUpdate(Street street, IDbCommand command, long timestamp, Guid timestampId, ref int localRevision)
        {
            if (street == null) throw new ArgumentNullException(nameof(street));
            if (command == null) throw new ArgumentNullException(nameof(command));

            if (street.CommonRevision.CompareTo(new Services.Data.CommonEntityRevision(timestamp, timestampId)) <= 0)
            {
                return false;
            }

            // The increment happens before the parameters are built, so the new LocalRevision
            // value is the one written.
            street.UpdateLocalRevision(++localRevision);
            command.CommandText = @"UPDATE [Streets] SET [LocalRevision]=@LocalRevision, [Timestamp]=@Timestamp, [TimestampId]=@TimestampId, [Name]=@Name, [IsDeleted]=@IsDeleted, [IsKnownToRms]=@IsKnownToRms, [CityId]=@CityId, [ExternalId]=@ExternalId WHERE [Id]=@Id";
            command.Parameters.Clear();

            // Id is used only in the WHERE clause, and every other column is overwritten,
            // including nulls sent as DBNull.
            command.AddParameter("Id", street.Id, null);
            command.AddParameter("LocalRevision", street.LocalRevision, null);
            command.AddParameter("Timestamp", street.Timestamp, null);
            command.AddParameter("TimestampId", street.TimestampId, null);
            if (street.Name != null)
            {
                command.AddParameter("Name", street.Name, null);
            }
            else
            {
                command.AddParameter("Name", DBNull.Value, null);
            }
            command.AddParameter("IsDeleted", street.IsDeleted, null);
            command.AddParameter("IsKnownToRms", street.IsKnownToRms, null);
            if (street.City != null)
            {
                command.AddParameter("CityId", street.City.Id, null);
            }
            else
            {
                command.AddParameter("CityId", DBNull.Value, null);
            }
            if (street.ExternalId != null)
            {
                command.AddParameter("ExternalId", street.ExternalId, null);
            }
            else
            {
                command.AddParameter("ExternalId", DBNull.Value, null);
            }

            command.ExecuteNonQueryChecked();
            return true;
        }

        /// <summary>
        /// Holds ordinals that are looked up by column name once. The City field holds the ordinal
        /// of the CityId column.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            public readonly int Id;

            public readonly int LocalRevision;

            public readonly int Timestamp;

            public readonly int TimestampId;

            public readonly int Name;

            public readonly int IsDeleted;

            public readonly int IsKnownToRms;

            public readonly int City;

            public readonly int ExternalId;

            /// <summary>
            /// All nine names are resolved here, so a reader that lacks one of these columns fails
            /// at construction instead of inside Read.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                Id = record.GetOrdinal("Id");
                LocalRevision = record.GetOrdinal("LocalRevision");
                Timestamp = record.GetOrdinal("Timestamp");
                TimestampId = record.GetOrdinal("TimestampId");
                Name = record.GetOrdinal("Name");
                IsDeleted = record.GetOrdinal("IsDeleted");
                IsKnownToRms = record.GetOrdinal("IsKnownToRms");
                City = record.GetOrdinal("CityId");
                ExternalId = record.GetOrdinal("ExternalId");
            }
        }
    }
}
