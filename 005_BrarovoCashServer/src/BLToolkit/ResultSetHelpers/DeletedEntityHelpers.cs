/*
 * Stores and loads DeletedEntity records, each with a Guid Id, a Type string, an Int32 Revision
 * and a Date, in the DeletedEntities table through SQL Server Compact table-direct result sets.
 * Read, Insert and Update translate between one row and one object. ReadAll, ReadOrDefault and
 * UpdateOrInsertAndDelete open the result sets: read-only and without a transaction for lookups,
 * updatable and inside the caller's transaction for writes. Each of these calls
 * EnsureColumnIndices before touching a row, because the row-level methods find columns only
 * through the static ColumnIndices cache.
 */
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.Events;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;


namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    internal static class DeletedEntityHelpers
    {
        public const string TableName = "DeletedEntities";
        public const string PkIndexName = "PK_DeletedEntities";

        /// <summary>
        /// One cache for the whole process; it is null until EnsureColumnIndices first runs and is
        /// then kept unchanged.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                    throw new InvalidOperationException("Column indices for DeletedEntity haven't been initialized yet.");

                return columnIndices;
            }
        }

        /// <summary>
        /// Returns at once once the cache is filled, so the first result set seen fixes all four
        /// ordinals.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            if (columnIndices != null)
                return;

            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        /// <summary>
        /// Maps all four columns of the row the record is currently on, using the typed getter that
        /// matches each property.
        /// </summary>
        public static DeletedEntity Read(IDataRecord record)
        {
            if (record == null)
                throw new ArgumentNullException(nameof(record));

            var deletedEntity = new DeletedEntity
            {
                Id = record.GetGuid(ColumnIndices.Id),
                Type = record.GetString(ColumnIndices.Type),
                Revision = record.GetInt32(ColumnIndices.Revision),
                Date = record.GetDateTime(ColumnIndices.Date)
            };
            return deletedEntity;
        }

        public static IReadOnlyList<DeletedEntity> ReadAll(SqlCeConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));

            using (SqlCeCommand cmd = connection.CreateCommand())
                return ReadAll(cmd);
        }

        public static IReadOnlyList<DeletedEntity> ReadAll(SqlCeCommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            // Any transaction, type or text already on the command is replaced, so the whole table
            // is read directly; an empty table gives an empty list.
            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var dbDeletedEntitys = new List<DeletedEntity>();
            using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);

                while (resultSet.Read())
                {
                    dbDeletedEntitys.Add(Read(resultSet));
                }
            }
            return dbDeletedEntitys;
        }

        /// <summary>
        /// Finds one row by Id on the primary-key index; returns null if the Id is absent,
        /// otherwise the mapped row.
        /// </summary>
        public static DeletedEntity ReadOrDefault(SqlCeConnection connection, Guid id)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));

            var command = new SqlCeCommand(TableName, connection)
            {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName,
                Transaction = null
            };

            using (SqlCeCommand cmd = command)
            using (SqlCeResultSet resultSet = cmd.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);

                var seekOk = resultSet.Seek(DbSeekOptions.FirstEqual, id);
                if (!seekOk)
                    return null;

                // Seek stops at the match without making it current; Read does that, so
                // Read(resultSet) sees the found row.
                resultSet.Read();

                return Read(resultSet);
            }
        }

        /// <summary>
        /// Builds a new record with all four columns, Id included, and adds it with InsertChecked.
        /// </summary>
        public static void Insert(DeletedEntity deletedEntity, SqlCeResultSet resultSet)
        {
            if (deletedEntity == null)
                throw new ArgumentNullException(nameof(deletedEntity));
            if (resultSet == null)
                throw new ArgumentNullException(nameof(resultSet));

            var record = resultSet.CreateRecord();
            record.SetGuid(ColumnIndices.Id, deletedEntity.Id);
            record.SetString(ColumnIndices.Type, deletedEntity.Type);
            record.SetInt32(ColumnIndices.Revision, deletedEntity.Revision);
            record.SetDateTime(ColumnIndices.Date, deletedEntity.Date);
            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Used after a Seek on Id: Read moves onto the match, then Type, Revision and Date are
        /// overwritten and UpdateChecked saves them. Id is left as it is, because it is the key
        /// that matched.
        /// </summary>
        public static void Update(DeletedEntity deletedEntity, SqlCeResultSet record)
        {
            if (deletedEntity == null)
                throw new ArgumentNullException(nameof(deletedEntity));
            if (record == null)
                throw new ArgumentNullException(nameof(record));

            record.Read();
            record.SetString(ColumnIndices.Type, deletedEntity.Type);
            record.SetInt32(ColumnIndices.Revision, deletedEntity.Revision);
            record.SetDateTime(ColumnIndices.Date, deletedEntity.Date);
            record.UpdateChecked();
        }

        public static void UpdateOrInsert(DeletedEntity deletedEntity, SqlCeTransaction transaction)
        {
            if (deletedEntity == null)
                throw new ArgumentNullException(nameof(deletedEntity));

            UpdateOrInsert(new[] { deletedEntity }, transaction);
        }

        /// <summary>
        /// Passes an empty Guid array, so nothing is deleted.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyCollection<DeletedEntity> deletedEntities, SqlCeTransaction transaction)
        {
            UpdateOrInsertAndDelete(deletedEntities, new Guid[0], transaction);
        }

        /// <summary>
        /// Writes a batch through one updatable result set. Each entity is updated if its Id
        /// already exists and inserted if not, then each id in idsToDelete is removed if present.
        /// onUpdate fires only after an update, never after an insert. An entity whose Id also
        /// appears in idsToDelete is written first and then deleted. Example: with Id A stored,
        /// entities {A, B} and idsToDelete {A} give an update of A with onUpdate(A), an insert of
        /// B, and finally the deletion of A.
        /// </summary>
        public static void UpdateOrInsertAndDelete
        (
            IReadOnlyCollection<DeletedEntity> deletedEntities,
            IReadOnlyCollection<Guid> idsToDelete,
            SqlCeTransaction transaction,
            Action<DeletedEntity> onUpdate = null
        )
        {
            if (deletedEntities == null)
                throw new ArgumentNullException(nameof(deletedEntities));
            if (idsToDelete == null)
                throw new ArgumentNullException(nameof(idsToDelete));
            if (transaction == null)
                throw new ArgumentNullException(nameof(transaction));

            // The command runs on the transaction's connection and is enlisted in it, and the
            // primary-key index lets Seek match rows by Id.
            var sqlCeCommand = new SqlCeCommand(TableName, (SqlCeConnection)transaction.Connection, transaction)
            {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName
            };

            using (SqlCeCommand cmd = sqlCeCommand)
            using (SqlCeResultSet resultSet = cmd.ExecuteResultSet(ResultSetOptions.Updatable))
            {
                EnsureColumnIndices(resultSet);

                foreach (var deletedEntity in deletedEntities)
                {
                    // A match leads to an update in place; no match leads to an insert through the
                    // same result set.
                    var seekOk = resultSet.Seek(DbSeekOptions.FirstEqual, deletedEntity.Id);
                    if (seekOk)
                    {
                        Update(deletedEntity, resultSet);
                        onUpdate?.Invoke(deletedEntity);
                    }
                    else
                        Insert(deletedEntity, resultSet);
                }

                // Runs after all upserts, and Seek failing for an id means that id is silently
                // ignored.
                foreach (var idToDelete in idsToDelete)
                {
                    var seekOk = resultSet.Seek(DbSeekOptions.FirstEqual, idToDelete);
                    if (seekOk)
                    {
                        resultSet.Read();
                        resultSet.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Holds the ordinals of the four columns, each resolved by GetOrdinal from the matching
        /// DeletedEntity property name through nameof, so renaming a property changes the column
        /// name that is expected.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int Id;
            public readonly int Type;
            public readonly int Revision;
            public readonly int Date;

            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                this.Id = resultSet.GetOrdinal(nameof(Brarovo.CashServer.Data.Entities.Events.DeletedEntity.Id));
                this.Type = resultSet.GetOrdinal(nameof(Brarovo.CashServer.Data.Entities.Events.DeletedEntity.Type));
                this.Revision = resultSet.GetOrdinal(nameof(Brarovo.CashServer.Data.Entities.Events.DeletedEntity.Revision));
                this.Date = resultSet.GetOrdinal(nameof(Brarovo.CashServer.Data.Entities.Events.DeletedEntity.Date));
            }
        }
    }
}
