/*
 * Maps rows of the Reserves SQL Server CE table to ReserveBuilder objects and writes Reserve
 * entities back, using table-direct result sets instead of SQL text. Column ordinals are looked up
 * once from the first result set passed to EnsureColumnIndices and cached in a static field. Every
 * reader and writer resolves columns through ColumnIndices, so EnsureColumnIndices must run on an
 * open result set before Read, Insert or Update is called. ReadAll scans the whole table, and
 * ReadOrDefault seeks one row through the primary-key index. UpdateOrInsertAndDelete opens one
 * updatable cursor inside the caller's transaction. For each reserve it seeks the id to choose
 * Update or Insert, and then it deletes the listed ids.
 */
namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlServerCe;

    using Brarovo.CashServer.Data.Entities.Reserves;
    using Brarovo.CashServer.EntityBuilders.Reserves;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

    internal static class ReserveHelpers
    {
        /// <summary>
        /// Used as CommandText for TableDirect commands, so it must match the physical table name
        /// exactly.
        /// </summary>
        public const string TableName = "Reserves";
        /// <summary>
        /// Seek works only on a command whose IndexName is set; this index is what lets the code
        /// look rows up by Id.
        /// </summary>
        public const string PkIndexName = "PK_Reserves";

        #region ColumnIndices

        /// <summary>
        /// Shared by all callers and filled once by EnsureColumnIndices. The ordinals taken from
        /// the first result set are reused for every later one, so every command must expose the
        /// same column layout.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                // Touching this before any EnsureColumnIndices call throws, for example when
                // Insert runs on a result set that no helper has initialised yet.
                if (columnIndices == null)
                    throw new InvalidOperationException("Column indices for Reserve haven't been initialized yet.");

                return columnIndices;
            }
        }

        /// <summary>
        /// The first call wins. Later calls return at once without looking at the record they are
        /// given.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            if (columnIndices != null)
                return;

            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        /// <summary>
        /// Holds one ordinal per column. GetOrdinal throws IndexOutOfRangeException for an unknown
        /// name, so a missing column shows up on the first EnsureColumnIndices call.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int Id;
            public readonly int Created;
            public readonly int LastChangedTerminalId;
            public readonly int Revision;
            public readonly int SyncRevision;
            public readonly int DateTime;
            public readonly int ActivityType;
            public readonly int GuestsCount;
            public readonly int Duration;
            public readonly int Comment;
            public readonly int ShouldRemind;
            public readonly int CreatedBy;
            public readonly int ModifiedBy;
            public readonly int Modified;
            public readonly int GuestComing;
            public readonly int GuestGoOut;
            public readonly int Status;
            public readonly int CancelCause;
            public readonly int OrderId;
            public readonly int ExternalId;
            public readonly int Number;
            public readonly int IsBanquet;
            public readonly int CustomerId;
            public readonly int Phone;
            public readonly int Email;

            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                this.Id = resultSet.GetOrdinal("Id");
                this.Created = resultSet.GetOrdinal("Created");
                this.LastChangedTerminalId = resultSet.GetOrdinal("LastChangedTerminalId");
                this.Revision = resultSet.GetOrdinal("Revision");
                this.SyncRevision = resultSet.GetOrdinal("SyncRevision");
                this.DateTime = resultSet.GetOrdinal("DateTime");
                this.ActivityType = resultSet.GetOrdinal("ActivityType");
                this.GuestsCount = resultSet.GetOrdinal("GuestsCount");
                this.Duration = resultSet.GetOrdinal("Duration");
                this.Comment = resultSet.GetOrdinal("Comment");
                this.ShouldRemind = resultSet.GetOrdinal("ShouldRemind");
                // The CreatedBy and ModifiedBy fields are read from columns with different names,
                // CreatedByUserId and ModifiedByUserId.
                this.CreatedBy = resultSet.GetOrdinal("CreatedByUserId");
                this.ModifiedBy = resultSet.GetOrdinal("ModifiedByUserId");
                this.Modified = resultSet.GetOrdinal("Modified");
                this.GuestComing = resultSet.GetOrdinal("GuestComing");
                this.GuestGoOut = resultSet.GetOrdinal("GuestGoOut");
                this.Status = resultSet.GetOrdinal("Status");
                this.CancelCause = resultSet.GetOrdinal("CancelCause");
                this.OrderId = resultSet.GetOrdinal("OrderId");
                this.ExternalId = resultSet.GetOrdinal("ExternalId");
                this.Number = resultSet.GetOrdinal("Number");
                this.IsBanquet = resultSet.GetOrdinal("IsBanquet");
                this.CustomerId = resultSet.GetOrdinal("CustomerId");
                this.Phone = resultSet.GetOrdinal("Phone");
                this.Email = resultSet.GetOrdinal("Email");
            }
        }

        #endregion

        /// <summary>
        /// Builds a ReserveBuilder from the row the record is currently on. The record must be
        /// positioned on a row, and ColumnIndices must already be initialised. Typed getters throw
        /// on DBNull, so only CreatedBy, ModifiedBy, GuestComing, GuestGoOut, Phone and Email are
        /// checked with IsDBNull and mapped to null.
        /// </summary>
        public static ReserveBuilder Read(
            IDataRecord record,
            IDeserializationContext deserializationContext)
        {
            if (record == null)
                throw new ArgumentNullException("record");
            if (deserializationContext == null)
                throw new ArgumentNullException("deserializationContext");

            // Duration is converted from the raw column value through the mapping schema rather
            // than read with a typed getter. User ids are turned into IUser objects through the
            // deserialization context. Status and CancelCause are plain int casts, so any stored
            // number becomes an enum value.
            var newItem = new ReserveBuilder(record.GetGuid(ColumnIndices.Id))
                              {
                                  Created = record.GetDateTime(ColumnIndices.Created),
                                  LastChangedTerminalId = record.GetGuid(ColumnIndices.LastChangedTerminalId),
                                  Revision = record.GetInt32(ColumnIndices.Revision),
                                  SyncRevision = record.GetInt32(ColumnIndices.SyncRevision),
                                  DateTime = record.GetDateTime(ColumnIndices.DateTime),
                                  ActivityType = record.GetString(ColumnIndices.ActivityType),
                                  GuestsCount = record.GetInt32(ColumnIndices.GuestsCount),
                                  Duration = (TimeSpan)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.Duration), typeof(TimeSpan)),
                                  Comment = record.GetString(ColumnIndices.Comment),
                                  ShouldRemind = record.GetBoolean(ColumnIndices.ShouldRemind),
                                  CreatedBy =
                                      record.IsDBNull(ColumnIndices.CreatedBy)
                                          ? null
                                          : (IUser)
                                            CashServerMappingSchema.Instance.ConvertChangeType<IUser>(
                                                record.GetGuid(ColumnIndices.CreatedBy),
                                                deserializationContext),
                                  ModifiedBy =
                                      record.IsDBNull(ColumnIndices.ModifiedBy)
                                          ? null
                                          : (IUser)
                                            CashServerMappingSchema.Instance.ConvertChangeType<IUser>(
                                                record.GetGuid(ColumnIndices.ModifiedBy),
                                                deserializationContext),
                                  Modified = record.GetDateTime(ColumnIndices.Modified),
                                  GuestComing = record.IsDBNull(ColumnIndices.GuestComing)
                                                    ? null
                                                    : (DateTime?)record.GetDateTime(ColumnIndices.GuestComing),
                                  GuestGoOut = record.IsDBNull(ColumnIndices.GuestGoOut)
                                                   ? null
                                                   : (DateTime?)record.GetDateTime(ColumnIndices.GuestGoOut),
                                  Status = (ReserveStatus)record.GetInt32(ColumnIndices.Status),
                                  CancelCause = (ReserveCancelCause)record.GetInt32(ColumnIndices.CancelCause),
                                  OrderId = record.GetGuid(ColumnIndices.OrderId),
                                  ExternalId = record.GetGuid(ColumnIndices.ExternalId),
                                  Number = record.GetInt32(ColumnIndices.Number),
                                  IsBanquet = record.GetBoolean(ColumnIndices.IsBanquet),
                                  CustomerId = record.GetGuid(ColumnIndices.CustomerId),
                                  Phone = record.IsDBNull(ColumnIndices.Phone) ? null : record.GetString(ColumnIndices.Phone),
                                  Email = record.IsDBNull(ColumnIndices.Email) ? null : record.GetString(ColumnIndices.Email),
                              };

            return newItem;
        }

        /// <summary>
        /// Creates a throwaway command on the connection and disposes it once the rows have been
        /// copied into the list.
        /// </summary>
        public static IReadOnlyList<ReserveBuilder> ReadAll(
            SqlCeConnection connection,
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
        /// Overwrites the command's Transaction, CommandType and CommandText, so any earlier setup
        /// on the command is lost. Every row is read on a forward cursor, and an empty table yields
        /// an empty list.
        /// </summary>
        public static IReadOnlyList<ReserveBuilder> ReadAll(
            SqlCeCommand command,
            IDeserializationContext deserializationContext)
        {
            if (command == null)
                throw new ArgumentNullException("command");
            if (deserializationContext == null)
                throw new ArgumentNullException("deserializationContext");

            // The scan runs outside any transaction, even if the command was enlisted in one.
            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var result = new List<ReserveBuilder>();

            // ResultSetOptions.None opens a read-only cursor.
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                // Must run before Read, because Read resolves every column through ColumnIndices.
                EnsureColumnIndices(resultSet);

                while (resultSet.Read())
                    result.Add(Read(resultSet, deserializationContext));
            }

            return result;
        }

        /// <summary>
        /// Returns null when no row has the given id; otherwise it returns the single row found
        /// through the primary-key index.
        /// </summary>
        public static ReserveBuilder ReadOrDefault(
            SqlCeConnection connection,
            Guid id,
            IDeserializationContext deserializationContext)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");
            if (deserializationContext == null)
                throw new ArgumentNullException("deserializationContext");

            // IndexName is set so that Seek below can search on the primary key.
            using (var command = new SqlCeCommand(TableName, connection)
                                     {
                                         CommandType = CommandType.TableDirect,
                                         IndexName = PkIndexName,
                                         Transaction = null,
                                     })
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);

                // FirstEqual positions the cursor on the first row whose key equals id. Seek
                // returns false when there is no such row.
                if (!resultSet.Seek(DbSeekOptions.FirstEqual, id))
                    return null;
                
                // Seek only positions the cursor, so Read is needed to make the row current before
                // its values can be fetched.
                resultSet.Read();
                return Read(resultSet, deserializationContext);
            }
        }

        /// <summary>
        /// Appends a new row built from the result set's schema, so the result set must be
        /// updatable. Each column is set from the reserve. Null user references, dates and strings
        /// are written with SetDefault rather than a value.
        /// </summary>
        public static void Insert(Reserve reserve, SqlCeResultSet resultSet)
        {
            if (reserve == null)
                throw new ArgumentNullException("reserve");
            if (resultSet == null)
                throw new ArgumentNullException("resultSet");

            var record = resultSet.CreateRecord();
            record.SetGuid(ColumnIndices.Id, reserve.Id);
            record.SetDateTime(ColumnIndices.Created, reserve.Created);
            record.SetGuid(ColumnIndices.LastChangedTerminalId, reserve.LastChangedTerminalId);
            record.SetInt32(ColumnIndices.Revision, reserve.Revision);
            record.SetInt32(ColumnIndices.SyncRevision, reserve.SyncRevision);
            record.SetDateTime(ColumnIndices.DateTime, reserve.DateTime);
            record.SetString(ColumnIndices.ActivityType, reserve.ActivityType);
            record.SetInt32(ColumnIndices.GuestsCount, reserve.GuestsCount);
            // Duration passes through ConvertParameterValue, mirroring the ConvertChangeType call
            // used when reading.
            record.SetValue(ColumnIndices.Duration, CashServerMappingSchema.Instance.ConvertParameterValue(reserve.Duration, typeof(TimeSpan)));
            record.SetString(ColumnIndices.Comment, reserve.Comment);
            record.SetBoolean(ColumnIndices.ShouldRemind, reserve.ShouldRemind);
            // Only the user's Id is stored. A null user leaves the column at its default.
            if (reserve.CreatedBy != null)
                record.SetGuid(ColumnIndices.CreatedBy, reserve.CreatedBy.Id);
            else
                record.SetDefault(ColumnIndices.CreatedBy);
            if (reserve.ModifiedBy != null)
                record.SetGuid(ColumnIndices.ModifiedBy, reserve.ModifiedBy.Id);
            else
                record.SetDefault(ColumnIndices.ModifiedBy);
            record.SetDateTime(ColumnIndices.Modified, reserve.Modified);
            if (reserve.GuestComing != null)
                record.SetDateTime(ColumnIndices.GuestComing, reserve.GuestComing.Value);
            else
                record.SetDefault(ColumnIndices.GuestComing);
            if (reserve.GuestGoOut != null)
                record.SetDateTime(ColumnIndices.GuestGoOut, reserve.GuestGoOut.Value);
            else
                record.SetDefault(ColumnIndices.GuestGoOut);
            record.SetInt32(ColumnIndices.Status, (int)reserve.Status);
            record.SetInt32(ColumnIndices.CancelCause, (int)reserve.CancelCause);
            record.SetGuid(ColumnIndices.OrderId, reserve.OrderId);
            record.SetGuid(ColumnIndices.ExternalId, reserve.ExternalId);
            record.SetInt32(ColumnIndices.Number, reserve.Number);
            record.SetBoolean(ColumnIndices.IsBanquet, reserve.IsBanquet);
            record.SetGuid(ColumnIndices.CustomerId, reserve.CustomerId);
            if (reserve.Phone != null)
                record.SetString(ColumnIndices.Phone, reserve.Phone);
            else
                record.SetDefault(ColumnIndices.Phone);
            if (reserve.Email != null)
                record.SetString(ColumnIndices.Email, reserve.Email);
            else
                record.SetDefault(ColumnIndices.Email);

            // The new record is handed to InsertChecked only after every column has been set.
            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Overwrites every column except Id on the row the cursor was positioned on by a prior
        /// Seek. The parameter named record is the result set itself.
        /// </summary>
        public static void Update(Reserve reserve, SqlCeResultSet record)
        {
            if (reserve == null)
                throw new ArgumentNullException("reserve");
            if (record == null)
                throw new ArgumentNullException("record");

            // After Seek, Read makes the found row current so that the Set calls apply to it.
            record.Read();
            record.SetDateTime(ColumnIndices.Created, reserve.Created);
            record.SetGuid(ColumnIndices.LastChangedTerminalId, reserve.LastChangedTerminalId);
            record.SetInt32(ColumnIndices.Revision, reserve.Revision);
            record.SetInt32(ColumnIndices.SyncRevision, reserve.SyncRevision);
            record.SetDateTime(ColumnIndices.DateTime, reserve.DateTime);
            record.SetString(ColumnIndices.ActivityType, reserve.ActivityType);
            record.SetInt32(ColumnIndices.GuestsCount, reserve.GuestsCount);
            record.SetValue(ColumnIndices.Duration, CashServerMappingSchema.Instance.ConvertParameterValue(reserve.Duration, typeof(TimeSpan)));
            record.SetString(ColumnIndices.Comment, reserve.Comment);
            record.SetBoolean(ColumnIndices.ShouldRemind, reserve.ShouldRemind);
            if (reserve.CreatedBy != null)
                record.SetGuid(ColumnIndices.CreatedBy, reserve.CreatedBy.Id);
            else
                record.SetDefault(ColumnIndices.CreatedBy);
            if (reserve.ModifiedBy != null)
                record.SetGuid(ColumnIndices.ModifiedBy, reserve.ModifiedBy.Id);
            else
                record.SetDefault(ColumnIndices.ModifiedBy);
            record.SetDateTime(ColumnIndices.Modified, reserve.Modified);
            if (reserve.GuestComing != null)
                record.SetDateTime(ColumnIndices.GuestComing, reserve.GuestComing.Value);
            else
                record.SetDefault(ColumnIndices.GuestComing);
            if (reserve.GuestGoOut != null)
                record.SetDateTime(ColumnIndices.GuestGoOut, reserve.GuestGoOut.Value);
            else
                record.SetDefault(ColumnIndices.GuestGoOut);
            record.SetInt32(ColumnIndices.Status, (int)reserve.Status);
            record.SetInt32(ColumnIndices.CancelCause, (int)reserve.CancelCause);
            record.SetGuid(ColumnIndices.OrderId, reserve.OrderId);
            record.SetGuid(ColumnIndices.ExternalId, reserve.ExternalId);
            record.SetInt32(ColumnIndices.Number, reserve.Number);
            record.SetBoolean(ColumnIndices.IsBanquet, reserve.IsBanquet);
            record.SetGuid(ColumnIndices.CustomerId, reserve.CustomerId);
            if (reserve.Phone != null)
                record.SetString(ColumnIndices.Phone, reserve.Phone);
            else
                record.SetDefault(ColumnIndices.Phone);
            if (reserve.Email != null)
                record.SetString(ColumnIndices.Email, reserve.Email);
            else
                record.SetDefault(ColumnIndices.Email);
            
            // Pushes the changed values of the current row back to the table.
            record.UpdateChecked();
        }

        /// <summary>
        /// Wraps one reserve in an array so it follows the same seek-then-update-or-insert path as
        /// a batch.
        /// </summary>
        public static void UpdateOrInsert(Reserve reserve, SqlCeTransaction transaction)
        {
            if (reserve == null)
                throw new ArgumentNullException("reserve");

            UpdateOrInsert(new[] { reserve }, transaction);
        }

        /// <summary>
        /// Upserts with nothing to delete; the callee rejects a null collection or transaction.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyCollection<Reserve> reserves, SqlCeTransaction transaction)
        {
            UpdateOrInsertAndDelete(reserves, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Uses one updatable cursor on the primary-key index. Upserts run before deletes, so an id
        /// present in both lists ends up deleted. Example: reserves A (exists) and B (new),
        /// idsToDelete C (exists) and D (absent) gives A updated with onUpdate(A) called, B
        /// inserted, C deleted and D ignored.
        /// </summary>
        public static void UpdateOrInsertAndDelete(
            IReadOnlyCollection<Reserve> reserves, IReadOnlyCollection<Guid> idsToDelete, SqlCeTransaction transaction, Action<Reserve> onUpdate = null)
        {
            if (reserves == null)
                throw new ArgumentNullException("reserves");
            if (idsToDelete == null)
                throw new ArgumentNullException("idsToDelete");
            if (transaction == null)
                throw new ArgumentNullException("transaction");

            // The command is enlisted in the caller's transaction, so every insert, update and
            // delete commits or rolls back with it.
            using (var command = new SqlCeCommand(TableName, (SqlCeConnection)transaction.Connection, transaction)
                                     {
                                         CommandType = CommandType.TableDirect,
                                         IndexName = PkIndexName,
                                     })
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
            {
                EnsureColumnIndices(resultSet);

                foreach (var reserve in reserves)
                {
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, reserve.Id))
                    {
                        Update(reserve, resultSet);
                        // onUpdate is called only for rows that already existed, never for
                        // inserted ones.
                        onUpdate?.Invoke(reserve);
                    }
                    else
                        Insert(reserve, resultSet);
                }
                foreach (var id in idsToDelete)
                {
                    // Ids with no matching row are skipped silently.
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, id))
                    {
                        // Read makes the found row current so that Delete removes that row.
                        resultSet.Read();
                        resultSet.Delete();
                    }
                }
            }
        }
    }
}
