/*
 * Maps rows of the Roles table to Role entities and back using plain ADO.NET commands. Column
 * ordinals are resolved once from the first reader and cached in a static field, so any read path
 * must call EnsureColumnIndices on its reader before Read. Read builds each entity through the
 * deserialization context and notifies it once all fields are set. The write side reuses one
 * command per call: Update then Insert for each role, then deletes by id, all inside the caller's
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    internal static class RoleHelpers
    {
        /// <summary>
        /// Holds the ordinal of each Roles column so Read can use numeric indexes instead of
        /// looking up column names on every row.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            internal readonly int Id;
            internal readonly int Revision;
            internal readonly int Deleted;
            internal readonly int IsAdmin;
            internal readonly int NameValue;
            internal readonly int NameResourceId;
            internal readonly int ScheduleType;
            internal readonly int CanWorkBySubstitutedCard;
            internal readonly int RequiresConfirmationForWorkOutOfSchedule;
            internal readonly int AttendanceOvertime;

            /// <summary>
            /// GetOrdinal is called once per column, so a reader that lacks any listed column makes
            /// construction fail.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                Id = record.GetOrdinal("Id");
                Revision = record.GetOrdinal("Revision");
                Deleted = record.GetOrdinal("Deleted");
                IsAdmin = record.GetOrdinal("IsAdmin");
                NameValue = record.GetOrdinal("NameValue");
                NameResourceId = record.GetOrdinal("NameResourceId");
                ScheduleType = record.GetOrdinal("ScheduleType");
                CanWorkBySubstitutedCard = record.GetOrdinal("CanWorkBySubstitutedCard");
                RequiresConfirmationForWorkOutOfSchedule = record.GetOrdinal("RequiresConfirmationForWorkOutOfSchedule");
                AttendanceOvertime = record.GetOrdinal("AttendanceOvertime");
            }
        }

        internal const string TableName = "Roles";
        internal const string PkIndexName =  "PK_Roles";

        /// <summary>
        /// Shared by every caller and set only once. Later readers are assumed to return the same
        /// column layout, which holds for the SELECT * queries below.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;
        /// <summary>
        /// Read calls this on every field, so Read throws InvalidOperationException until some
        /// reader has passed through EnsureColumnIndices.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices => columnIndices ?? throw new InvalidOperationException($"Column indices for Role haven't been initialized yet.");

        /// <summary>
        /// Only the first record ever seen fixes the ordinals. Later calls with other records
        /// change nothing.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices == null)
            {
                columnIndices = new ColumnIndicesContainer(record);
            }
        }

        /// <summary>
        /// Reads only the current row, so the caller must have advanced the reader with Read()
        /// first.
        /// </summary>
        internal static Role Read(IDataRecord record, IDeserializationContext deserializationContext)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }
            if (deserializationContext == null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            var id = record.GetGuid(ColumnIndices.Id);
            // The context creates the entity from the id. The id is read before any other column
            // for that reason, and the same id is then assigned to the entity.
            var entity = deserializationContext.CreateRootEntity<Role>(id, typeof(Role));
            entity.Id = record.GetGuid(ColumnIndices.Id);
            entity.Revision = record.GetInt32(ColumnIndices.Revision);
            entity.Deleted = record.GetBoolean(ColumnIndices.Deleted);
            entity.IsAdmin = record.GetBoolean(ColumnIndices.IsAdmin);
            // Nullable string columns become C# null rather than throwing on DBNull.
            entity.NameValue = record.IsDBNull(ColumnIndices.NameValue) ? null : record.GetString(ColumnIndices.NameValue);
            entity.NameResourceId = record.IsDBNull(ColumnIndices.NameResourceId) ? null : record.GetString(ColumnIndices.NameResourceId);
            // A NULL ScheduleType gives a null enum. Any other stored value goes through the
            // mapping schema, which turns the raw database value into the enum.
            entity.ScheduleType = record.IsDBNull(ColumnIndices.ScheduleType) ? (Brarovo.Data.RoleScheduleType?)null : (Brarovo.Data.RoleScheduleType)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.ScheduleType), typeof(Brarovo.Data.RoleScheduleType));
            entity.CanWorkBySubstitutedCard = record.GetBoolean(ColumnIndices.CanWorkBySubstitutedCard);
            entity.RequiresConfirmationForWorkOutOfSchedule = record.GetBoolean(ColumnIndices.RequiresConfirmationForWorkOutOfSchedule);
            // Unlike ScheduleType there is no DBNull check here, so the converted value is cast
            // straight to a non-nullable TimeSpan.
            entity.AttendanceOvertime = (System.TimeSpan)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.AttendanceOvertime), typeof(System.TimeSpan));
            // Both notifications run only after every column has been assigned, so handlers see a
            // fully populated Role.
            deserializationContext.OnDeserialized(entity);
            entity.AfterDeserialization();
            return entity;
        }

        /// <summary>
        /// The command lives only for this call and is disposed on return, after the list has been
        /// fully read.
        /// </summary>
        internal static IReadOnlyList<Role> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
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
                return ReadAll(command, deserializationContext);
            }
        }

        /// <summary>
        /// Overwrites the command's text and clears its transaction, so any command can be reused.
        /// An empty table yields an empty list.
        /// </summary>
        internal static IReadOnlyList<Role> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            if (deserializationContext == null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            command.Transaction = null;
            command.CommandText = "SELECT * FROM [Roles]";
            var result = new List<Role>();
            using (var reader = command.ExecuteReader())
            {
                // Called before the first Read() so the cached ordinals exist even when the table
                // has no rows.
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    result.Add(Read(reader, deserializationContext));
                }
                return result;
            }
        }

        /// <summary>
        /// Returns null when no row matches the id. Otherwise only the first matching row is read.
        /// </summary>
        internal static Role ReadOrDefault(IDbConnection connection, Guid id, IDeserializationContext deserializationContext)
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
                command.CommandText = "SELECT * FROM [Roles] WHERE [Id]=@Id";
                command.AddParameter("Id", id);
                command.Transaction = null;
                using (var reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);
                    return reader.Read() ? Read(reader, deserializationContext) : null;
                }
            }
        }

        internal static Role ReadOrDefault(IDbCommand command, Guid id, IDeserializationContext deserializationContext)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            if (deserializationContext == null)
            {
                throw new ArgumentNullException(nameof(deserializationContext));
            }

            command.CommandText = "SELECT * FROM [Roles] WHERE [Id]=@Id";
            command.Parameters.Clear();
            command.AddParameter("Id", id);
            command.Transaction = null;
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                return reader.Read() ? Read(reader, deserializationContext) : null;
            }
        }

        /// <summary>
        /// Returns the value from ExecuteNonQueryChecked, which UpdateOrInsertAndDelete does not
        /// inspect after an insert.
        /// </summary>
        internal static int Insert(Role role, IDbCommand command)
        {
            if (role == null)
            {
                throw new ArgumentNullException(nameof(role));
            }
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = @"INSERT INTO [Roles] ([Id], [Revision], [Deleted], [IsAdmin], [NameValue], [NameResourceId], [ScheduleType], [CanWorkBySubstitutedCard], [RequiresConfirmationForWorkOutOfSchedule], [AttendanceOvertime]) VALUES (@Id, @Revision, @Deleted, @IsAdmin, @NameValue, @NameResourceId, @ScheduleType, @CanWorkBySubstitutedCard, @RequiresConfirmationForWorkOutOfSchedule, @AttendanceOvertime)";
            // The command may still hold parameters from an earlier Update or Insert on the same
            // command, so they are dropped before binding.
            command.Parameters.Clear();
            command.AddParameter("Id", role.Id);
            command.AddParameter("Revision", role.Revision);
            command.AddParameter("Deleted", role.Deleted);
            command.AddParameter("IsAdmin", role.IsAdmin);
            // A null name is bound as DBNull.Value so that it is written as SQL NULL.
            command.AddParameter("NameValue", role.NameValue ?? (object)DBNull.Value);
            command.AddParameter("NameResourceId", role.NameResourceId ?? (object)DBNull.Value);
            // The mapping schema turns the enum and the TimeSpan below into values the provider
            // can store, the reverse of the conversions in Read.
            command.AddParameter("ScheduleType", CashServerMappingSchema.Instance.ConvertParameterValue(role.ScheduleType, typeof(Brarovo.Data.RoleScheduleType)));
            command.AddParameter("CanWorkBySubstitutedCard", role.CanWorkBySubstitutedCard);
            command.AddParameter("RequiresConfirmationForWorkOutOfSchedule", role.RequiresConfirmationForWorkOutOfSchedule);
            command.AddParameter("AttendanceOvertime", CashServerMappingSchema.Instance.ConvertParameterValue(role.AttendanceOvertime, typeof(System.TimeSpan)));
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Writes every column except Id, which only selects the row. The returned count tells the
        /// caller whether a row with that id existed.
        /// </summary>
        internal static int Update(Role role, IDbCommand command)
        {
            if (role == null)
            {
                throw new ArgumentNullException(nameof(role));
            }
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = @"UPDATE [Roles] SET [Revision]=@Revision, [Deleted]=@Deleted, [IsAdmin]=@IsAdmin, [NameValue]=@NameValue, [NameResourceId]=@NameResourceId, [ScheduleType]=@ScheduleType, [CanWorkBySubstitutedCard]=@CanWorkBySubstitutedCard, [RequiresConfirmationForWorkOutOfSchedule]=@RequiresConfirmationForWorkOutOfSchedule, [AttendanceOvertime]=@AttendanceOvertime WHERE [Id]=@Id";
            command.Parameters.Clear();
            command.AddParameter("Id", role.Id);
            command.AddParameter("Revision", role.Revision);
            command.AddParameter("Deleted", role.Deleted);
            command.AddParameter("IsAdmin", role.IsAdmin);
            command.AddParameter("NameValue", role.NameValue ?? (object)DBNull.Value);
            command.AddParameter("NameResourceId", role.NameResourceId ?? (object)DBNull.Value);
            command.AddParameter("ScheduleType", CashServerMappingSchema.Instance.ConvertParameterValue(role.ScheduleType, typeof(Brarovo.Data.RoleScheduleType)));
            command.AddParameter("CanWorkBySubstitutedCard", role.CanWorkBySubstitutedCard);
            command.AddParameter("RequiresConfirmationForWorkOutOfSchedule", role.RequiresConfirmationForWorkOutOfSchedule);
            command.AddParameter("AttendanceOvertime", CashServerMappingSchema.Instance.ConvertParameterValue(role.AttendanceOvertime, typeof(System.TimeSpan)));
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Wraps the single role in an array and takes the bulk path with nothing to delete.
        /// </summary>
        internal static void UpdateOrInsert(Role role, IDbTransaction transaction)
        {
            if (role == null)
            {
                throw new ArgumentNullException(nameof(role));
            }

            UpdateOrInsert(new[] { role }, transaction);
        }

        internal static void UpdateOrInsert(IReadOnlyCollection<Role> roles, IDbTransaction transaction)
        {
            UpdateOrInsertAndDelete(roles, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// For each role: if Update reports exactly one row, onUpdate is invoked. Otherwise, for
        /// example 0 rows because the id is new, the role is inserted instead. Deletions run only
        /// after all roles are written. With two empty collections the command is created and
        /// nothing is executed.
        /// </summary>
        internal static void UpdateOrInsertAndDelete(IReadOnlyCollection<Role> roles, IReadOnlyCollection<Guid> idsToDelete, IDbTransaction transaction, Action<Role> onUpdate = null)
        {
            if (roles == null)
            {
                throw new ArgumentNullException(nameof(roles));
            }
            if (idsToDelete == null)
            {
                throw new ArgumentNullException(nameof(idsToDelete));
            }
            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            using (var command = transaction.Connection.CreateCommand())
            {
                // Every statement below shares this one command and so runs inside the caller's
                // transaction.
                command.Transaction = transaction;

                foreach (var entity in roles)
                {
                    var rowsUpdated = Update(entity, command);
                    if (rowsUpdated != 1)
                    {
                        Insert(entity, command);
                    }
                    else
                    {
                        onUpdate?.Invoke(entity);
                    }
                }

                // Each id gets its own DELETE statement. Ids that match no row are still passed to
                // ExecuteNonQueryChecked.
                foreach (var id in idsToDelete)
                {
                    command.CommandText = $"DELETE FROM [Roles] WHERE [Id]=@Id";
                    command.Parameters.Clear();
                    command.AddParameter("Id", id);
                    command.ExecuteNonQueryChecked();
                }
            }
        }
    }
}
