/*
 * Moves rows of the Versions table, keyed by an Int32 Version, between SQL Server Compact
 * table-direct result sets and DatabaseVersion objects. Reads go through ReadAll or ReadOrDefault
 * on read-only result sets outside any transaction. Writes go through UpdateOrInsertAndDelete,
 * which seeks each Version on the primary-key index of one updatable result set and then updates,
 * inserts or deletes. EnsureColumnIndices caches the column ordinals once for the whole process;
 * Read, Insert and Update depend on that cache and throw InvalidOperationException through
 * ColumnIndices while it is still empty.
 */
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Sync.DataManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;


namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    internal static class DatabaseVersionHelpers
    {
        public const string TableName = "Versions";
        public const string PkIndexName = "PK_Versions";

        private static ColumnIndicesContainer columnIndices;

        public static ColumnIndicesContainer ColumnIndices
        {
            // Guards against use before any result set has been seen; Read, Insert and Update all
            // pass through here.
            get
            {
                if (columnIndices == null)
                    throw new InvalidOperationException("Column indices for DatabaseVersion haven't been initialized yet.");

                return columnIndices;
            }
        }

        /// <summary>
        /// The first caller wins: ordinals are taken from the first result set passed in and kept
        /// for the life of the process.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            if (columnIndices != null)
                return;

            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        /// <summary>
        /// Maps only the Version column; the record must already be positioned on a row.
        /// </summary>
        public static DatabaseVersion Read(IDataRecord record)
        {
            if (record == null)
                throw new ArgumentNullException(nameof(record));

            var databaseVersion = new DatabaseVersion
            {
                Version = record.GetInt32(ColumnIndices.Version)
            };
            return databaseVersion;
        }

        public static IReadOnlyList<DatabaseVersion> ReadAll(SqlCeConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));

            using (SqlCeCommand cmd = connection.CreateCommand())
                return ReadAll(cmd);
        }

        /// <summary>
        /// Works on a command the caller supplies and overwrites its transaction, type and text so
        /// that it reads the whole table directly; the result is empty when the table has no rows.
        /// </summary>
        public static IReadOnlyList<DatabaseVersion> ReadAll(SqlCeCommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var dbDatabaseVersions = new List<DatabaseVersion>();
            using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);

                while (resultSet.Read())
                {
                    dbDatabaseVersions.Add(Read(resultSet));
                }
            }
            return dbDatabaseVersions;
        }

        /// <summary>
        /// Looks up a single row by Version through the primary-key index and returns null when no
        /// row has that value, for example version 7 in a table that holds only 5 and 6.
        /// </summary>
        public static DatabaseVersion ReadOrDefault(SqlCeConnection connection, Int32 version)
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

                var seekOk = resultSet.Seek(DbSeekOptions.FirstEqual, version);
                if (!seekOk)
                    return null;

                // Seek leaves the cursor at the match without loading it; this Read makes the
                // match the current row so Read(resultSet) can map it.
                resultSet.Read();

                return Read(resultSet);
            }
        }

        /// <summary>
        /// Appends a new row that carries only the Version; InsertChecked writes it through the
        /// caller's result set.
        /// </summary>
        public static void Insert(DatabaseVersion databaseVersion, SqlCeResultSet resultSet)
        {
            if (databaseVersion == null)
                throw new ArgumentNullException(nameof(databaseVersion));
            if (resultSet == null)
                throw new ArgumentNullException(nameof(resultSet));

            var record = resultSet.CreateRecord();
            record.SetInt32(ColumnIndices.Version, databaseVersion.Version);
            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Expects the cursor to have been positioned by a Seek; Read moves onto the row and
        /// UpdateChecked writes it back. Nothing is set, because Version is both the only mapped
        /// column and the key that was matched.
        /// </summary>
        public static void Update(DatabaseVersion databaseVersion, SqlCeResultSet record)
        {
            if (databaseVersion == null)
                throw new ArgumentNullException(nameof(databaseVersion));
            if (record == null)
                throw new ArgumentNullException(nameof(record));

            record.Read();
            record.UpdateChecked();
        }

        public static void UpdateOrInsert(DatabaseVersion databaseVersion, SqlCeTransaction transaction)
        {
            if (databaseVersion == null)
                throw new ArgumentNullException(nameof(databaseVersion));

            UpdateOrInsert(new[] { databaseVersion }, transaction);
        }

        public static void UpdateOrInsert(IReadOnlyCollection<DatabaseVersion> databaseVersions, SqlCeTransaction transaction)
        {
            // An empty Int32 array means nothing is deleted.
            UpdateOrInsertAndDelete(databaseVersions, new Int32[0], transaction);
        }

        /// <summary>
        /// Upserts, then deletes, inside transaction. Example: with rows 1 and 2 stored, versions
        /// {2, 3} and idsToDelete {1, 9}, 2 is found and updated and onUpdate is called for it, 3
        /// is inserted, 1 is deleted, and 9 is skipped because Seek finds nothing.
        /// </summary>
        public static void UpdateOrInsertAndDelete
        (
            IReadOnlyCollection<DatabaseVersion> databaseVersions,
            IReadOnlyCollection<Int32> idsToDelete,
            SqlCeTransaction transaction,
            Action<DatabaseVersion> onUpdate = null
        )
        {
            if (databaseVersions == null)
                throw new ArgumentNullException(nameof(databaseVersions));
            if (idsToDelete == null)
                throw new ArgumentNullException(nameof(idsToDelete));
            if (transaction == null)
                throw new ArgumentNullException(nameof(transaction));

            // The command uses the transaction's connection and is enlisted in the transaction, so
            // its changes commit or roll back with it.
            var sqlCeCommand = new SqlCeCommand(TableName, (SqlCeConnection)transaction.Connection, transaction)
            {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName
            };

            using (SqlCeCommand cmd = sqlCeCommand)
            using (SqlCeResultSet resultSet = cmd.ExecuteResultSet(ResultSetOptions.Updatable))
            {
                EnsureColumnIndices(resultSet);

                foreach (var databaseVersion in databaseVersions)
                {
                    var seekOk = resultSet.Seek(DbSeekOptions.FirstEqual, databaseVersion.Version);
                    if (seekOk)
                    {
                        Update(databaseVersion, resultSet);
                        onUpdate?.Invoke(databaseVersion);
                    }
                    else
                        Insert(databaseVersion, resultSet);
                }

                // Deletes run after every upsert, so a Version that appears in both lists is
                // removed.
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
        /// Holds the ordinal of the Version column, resolved by the name of the
        /// DatabaseVersion.Version property.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int Version;

            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                this.Version = resultSet.GetOrdinal(nameof(Brarovo.CashServer.Sync.DataManager.DatabaseVersion.Version));
            }
        }
    }
}
