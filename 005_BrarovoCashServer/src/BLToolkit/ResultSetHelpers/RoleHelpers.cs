/*
 * Maps rows of the SQL Server Compact "Roles" table to Role entities and back, opening the table
 * with TableDirect commands instead of running SQL text. Column ordinals are looked up once, from
 * the first result set any method opens, and cached in a static ColumnIndicesContainer; each
 * public read or write path calls EnsureColumnIndices before Read, Insert or Update touch
 * ColumnIndices. ReadAll and ReadOrDefault open read-only result sets with no transaction.
 * UpdateOrInsertAndDelete opens an updatable result set on the primary-key index inside the
 * caller's transaction, sends each role to Update or Insert depending on whether seeking its Id
 * finds a row, and then seeks and deletes the given ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.Data;
using Brarovo.CashServer.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using JetBrains.Annotations;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    internal static class RoleHelpers
    {
        public const string TableName = "Roles";
        
        public const string PkIndexName = "PK_Roles";

        /// <summary>
        /// Shared by every call in the process and assigned only in EnsureColumnIndices, so the
        /// ordinals taken from the first result set are reused for all later ones.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Throws until EnsureColumnIndices has run. Calling Read, Insert or Update directly,
        /// before any method here has opened a result set, fails at this point.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for Role haven't been initialized yet.");
                }

                return columnIndices;
            }
        }

        /// <summary>
        /// Only the first call builds the container. Later calls return at once even if given a
        /// different record, so every result set passed in must have the same column layout as the
        /// first.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            if (columnIndices != null)
            {
                return;
            }

            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        /// <summary>
        /// Expects the record to be already positioned on a row. Nullable string columns turn
        /// DBNull into null. ScheduleType turns DBNull into a null enum and otherwise converts
        /// through CashServerMappingSchema. AttendanceOvertime is converted without a DBNull test,
        /// so the column must hold a value.
        /// </summary>
        [NotNull]
        public static Role Read([NotNull] IDataRecord record, [NotNull] IDeserializationContext deserializationContext)
        {
            if (record == null) throw new ArgumentNullException("record");
            if (deserializationContext == null) throw new ArgumentNullException("deserializationContext");

            var id = record.GetGuid(ColumnIndices.Id);
            // The context is given the Id read just above, so it can supply the instance for that
            // key; the remaining columns are then copied onto whatever instance it returns.
            var role = deserializationContext.CreateRootEntity<Role>(id, typeof(Role));
            role.Id = record.GetGuid(ColumnIndices.Id);
            role.Revision = record.GetInt32(ColumnIndices.Revision);
            role.Deleted = record.GetBoolean(ColumnIndices.Deleted);
            role.IsAdmin = record.GetBoolean(ColumnIndices.IsAdmin);
            role.NameValue = record.IsDBNull(ColumnIndices.NameValue) ? null : record.GetString(ColumnIndices.NameValue);
            role.NameResourceId = record.IsDBNull(ColumnIndices.NameResourceId) ? null : record.GetString(ColumnIndices.NameResourceId);
            role.ScheduleType = record.IsDBNull(ColumnIndices.ScheduleType) ? (RoleScheduleType?)null : (RoleScheduleType)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.ScheduleType), typeof(RoleScheduleType));
            role.CanWorkBySubstitutedCard = record.GetBoolean(ColumnIndices.CanWorkBySubstitutedCard);
            role.RequiresConfirmationForWorkOutOfSchedule = record.GetBoolean(ColumnIndices.RequiresConfirmationForWorkOutOfSchedule);
            role.AttendanceOvertime = (TimeSpan)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.AttendanceOvertime), typeof(TimeSpan));
            // Both notifications run only after every column has been assigned: first the
            // context's OnDeserialized, then the role's own AfterDeserialization.
            deserializationContext.OnDeserialized(role);
            role.AfterDeserialization();
            
            return role;
        }

        /// <summary>
        /// The command created here is disposed when the inner ReadAll returns. The list has been
        /// filled completely by then, so nothing in it still depends on the command.
        /// </summary>
        [NotNull, ItemNotNull]
        public static IReadOnlyList<Role> ReadAll([NotNull] SqlCeConnection connection, [NotNull] IDeserializationContext deserializationContext)
        {
            if (connection == null) throw new ArgumentNullException("connection");
            if (deserializationContext == null) throw new ArgumentNullException("deserializationContext");

            using (var command = connection.CreateCommand())
                return ReadAll(command, deserializationContext);
        }

        /// <summary>
        /// Overwrites the transaction, command type and text of the command passed in, so any
        /// earlier setup of those three is lost. This method sets no IndexName, so row order comes
        /// from the engine. An empty table gives an empty list.
        /// </summary>
        [NotNull, ItemNotNull]
        public static IReadOnlyList<Role> ReadAll([NotNull] SqlCeCommand command, [NotNull] IDeserializationContext deserializationContext)
        {
            if (command == null) throw new ArgumentNullException("command");
            if (deserializationContext == null) throw new ArgumentNullException("deserializationContext");

            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var roles = new List<Role>();
            using (var dataRecords = command.ExecuteResultSet(ResultSetOptions.None))
            {
                // Must run before the first Read call, because Read resolves every column through
                // ColumnIndices.
                EnsureColumnIndices(dataRecords);
                while (dataRecords.Read())
                {
                    roles.Add(Read(dataRecords, deserializationContext));
                }
            }

            return roles;
        }

        /// <summary>
        /// Returns null when no row has the given id. The table is opened on PK_Roles, so the id is
        /// matched against the primary-key index.
        /// </summary>
        [CanBeNull]
        public static Role ReadOrDefault([NotNull] SqlCeConnection connection, Guid id, [NotNull] IDeserializationContext deserializationContext)
        {
            if (connection == null) throw new ArgumentNullException("connection");
            if (deserializationContext == null) throw new ArgumentNullException("deserializationContext");

            using (var command = new SqlCeCommand(TableName, connection)
            {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName,
                Transaction = null
            })
            using (var dataRecords = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(dataRecords);
                // Seek only positions the cursor at the matching key. The row's values become
                // readable after the Read call below.
                if (!dataRecords.Seek(DbSeekOptions.FirstEqual, id))
                {
                    return null;
                }

                dataRecords.Read();
                return Read(dataRecords, deserializationContext);
            }
        }

        /// <summary>
        /// resultSet must be updatable, and ColumnIndices must already be set. A null NameValue or
        /// NameResourceId is written with SetDefault, which gives the column's default rather than
        /// an explicit DBNull. ScheduleType and AttendanceOvertime pass through
        /// ConvertParameterValue, which turns them into the values stored in the database.
        /// </summary>
        public static void Insert([NotNull] Role role, [NotNull] SqlCeResultSet resultSet)
        {
            if (role == null) throw new ArgumentNullException("role");
            if (resultSet == null) throw new ArgumentNullException("resultSet");

            var record = resultSet.CreateRecord();
            record.SetGuid(ColumnIndices.Id, role.Id);
            record.SetInt32(ColumnIndices.Revision, role.Revision);
            record.SetBoolean(ColumnIndices.Deleted, role.Deleted);
            record.SetBoolean(ColumnIndices.IsAdmin, role.IsAdmin);
            if (role.NameValue != null)
            {
                record.SetString(ColumnIndices.NameValue, role.NameValue);
            }
            else
            {
                record.SetDefault(ColumnIndices.NameValue);
            }

            if (role.NameResourceId != null)
            {
                record.SetString(ColumnIndices.NameResourceId, role.NameResourceId);
            }
            else
            {
                record.SetDefault(ColumnIndices.NameResourceId);
            }

            record.SetValue(ColumnIndices.ScheduleType, CashServerMappingSchema.Instance.ConvertParameterValue(role.ScheduleType, typeof(RoleScheduleType)));
            record.SetBoolean(ColumnIndices.CanWorkBySubstitutedCard, role.CanWorkBySubstitutedCard);
            record.SetBoolean(ColumnIndices.RequiresConfirmationForWorkOutOfSchedule, role.RequiresConfirmationForWorkOutOfSchedule);
            record.SetValue(ColumnIndices.AttendanceOvertime, CashServerMappingSchema.Instance.ConvertParameterValue(role.AttendanceOvertime, typeof(TimeSpan)));
            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// The cursor must already sit on the target row from a Seek. Read loads that row before
        /// the setters run. Id is not written, because the row was found by it. Every other column
        /// is written the same way Insert writes it.
        /// </summary>
        public static void Update([NotNull] Role role, [NotNull] SqlCeResultSet record)
        {
            if (role == null) throw new ArgumentNullException("role");
            if (record == null) throw new ArgumentNullException("record");

            record.Read();
            record.SetInt32(ColumnIndices.Revision, role.Revision);
            record.SetBoolean(ColumnIndices.Deleted, role.Deleted);
            record.SetBoolean(ColumnIndices.IsAdmin, role.IsAdmin);
            if (role.NameValue != null)
            {
                record.SetString(ColumnIndices.NameValue, role.NameValue);
            }
            else
            {
                record.SetDefault(ColumnIndices.NameValue);
            }

            if (role.NameResourceId != null)
            {
                record.SetString(ColumnIndices.NameResourceId, role.NameResourceId);
            }
            else
            {
                record.SetDefault(ColumnIndices.NameResourceId);
            }

            record.SetValue(ColumnIndices.ScheduleType, CashServerMappingSchema.Instance.ConvertParameterValue(role.ScheduleType, typeof(RoleScheduleType)));
            record.SetBoolean(ColumnIndices.CanWorkBySubstitutedCard, role.CanWorkBySubstitutedCard);
            record.SetBoolean(ColumnIndices.RequiresConfirmationForWorkOutOfSchedule, role.RequiresConfirmationForWorkOutOfSchedule);
            record.SetValue(ColumnIndices.AttendanceOvertime, CashServerMappingSchema.Instance.ConvertParameterValue(role.AttendanceOvertime, typeof(TimeSpan)));
            record.UpdateChecked();
        }

        public static void UpdateOrInsert([NotNull] Role role, [NotNull] SqlCeTransaction transaction)
        {
            if (role == null) throw new ArgumentNullException("role");

            // Wraps the single role in a one-element array, so it goes through the same
            // seek-then-update-or-insert path as a batch.
            UpdateOrInsert(new[] {role}, transaction);
        }

        public static void UpdateOrInsert([NotNull, ItemNotNull] IReadOnlyCollection<Role> roles, [NotNull] SqlCeTransaction transaction)
        {
            // Passes an empty deletion list, so this overload only updates or inserts.
            UpdateOrInsertAndDelete(roles, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Every step shares one updatable result set in the caller's transaction; committing or
        /// rolling back is left to the caller. The transaction's connection is cast to
        /// SqlCeConnection. Upserts run before deletes, so an id that appears both in roles and in
        /// idsToDelete ends up deleted. onUpdate fires only for rows that already existed, never
        /// for inserts.
        /// </summary>
        public static void UpdateOrInsertAndDelete([NotNull, ItemNotNull] IReadOnlyCollection<Role> roles, [NotNull, ItemNotNull] IReadOnlyCollection<Guid> idsToDelete, [NotNull] SqlCeTransaction transaction, [CanBeNull] Action<Role> onUpdate = null)
        {
            if (roles == null) throw new ArgumentNullException("roles");
            if (idsToDelete == null) throw new ArgumentNullException("idsToDelete");
            if (transaction == null) throw new ArgumentNullException("transaction");

            using (var command = new SqlCeCommand(TableName, (SqlCeConnection)transaction.Connection, transaction)
            {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName
            })
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
            {
                EnsureColumnIndices(resultSet);
                
                foreach (var role in roles)
                {
                    // A true result means a row with this Id exists, and Update then reads and
                    // overwrites it. A false result means no such row exists, and the role is
                    // inserted.
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, role.Id))
                    {
                        Update(role, resultSet);
                        onUpdate?.Invoke(role);
                    }
                    else
                    {
                        Insert(role, resultSet);
                    }
                }

                foreach (var id in idsToDelete)
                {
                    // Ids that match no row are skipped without error. Read loads the found row so
                    // that Delete removes that row.
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, id))
                    {
                        resultSet.Read();
                        resultSet.Delete();
                    }
                }
            }
        }

        #region ColumnIndicesContainer Class

        /// <summary>
        /// Resolves each ordinal by column name, so column order in the table does not matter.
        /// GetOrdinal throws if any named column is missing.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            public readonly int Id;
            public readonly int Revision;
            public readonly int Deleted;
            public readonly int IsAdmin;
            public readonly int NameValue;
            public readonly int NameResourceId;
            public readonly int ScheduleType;
            public readonly int CanWorkBySubstitutedCard;
            public readonly int RequiresConfirmationForWorkOutOfSchedule;
            public readonly int AttendanceOvertime;

            public ColumnIndicesContainer([NotNull] IDataRecord resultSet)
            {
                Id = resultSet.GetOrdinal("Id");
                Revision = resultSet.GetOrdinal("Revision");
                Deleted = resultSet.GetOrdinal("Deleted");
                IsAdmin = resultSet.GetOrdinal("IsAdmin");
                NameValue = resultSet.GetOrdinal("NameValue");
                NameResourceId = resultSet.GetOrdinal("NameResourceId");
                ScheduleType = resultSet.GetOrdinal("ScheduleType");
                CanWorkBySubstitutedCard = resultSet.GetOrdinal("CanWorkBySubstitutedCard");
                RequiresConfirmationForWorkOutOfSchedule = resultSet.GetOrdinal("RequiresConfirmationForWorkOutOfSchedule");
                AttendanceOvertime = resultSet.GetOrdinal("AttendanceOvertime");
            }
        }

        #endregion
    }
}
