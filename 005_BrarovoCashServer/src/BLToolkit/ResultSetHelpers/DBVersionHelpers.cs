/*
 * Reads and writes the DBVersion table, whose only mapped column is the Guid Id, through SQL
 * Server Compact table-direct result sets. ReadAll and ReadOrDefault open read-only result sets
 * without a transaction. UpdateOrInsert and UpdateOrInsertAndDelete open one updatable result set
 * on the primary-key index inside the given transaction and call Insert or Update for each item.
 * Each method that opens a result set first calls EnsureColumnIndices, which fills the static
 * ColumnIndices cache that Read, Insert and Update depend on.
 */
using Brarovo.CashServer.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;


namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    internal static class DBVersionHelpers
    {
        public const string TableName = "DBVersion";
        public const string PkIndexName = "PK_DBVersion";

        /// <summary>
        /// Process-wide cache; it is null until the first EnsureColumnIndices call and is never
        /// replaced after that.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                    throw new InvalidOperationException("Column indices for DBVersion haven't been initialized yet.");

                return columnIndices;
            }
        }

        /// <summary>
        /// Later calls return without looking at their result set, so the ordinals come from the
        /// first one seen.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            if (columnIndices != null)
                return;

            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        public static DBVersion Read(IDataRecord record)
        {
            if (record == null)
                throw new ArgumentNullException(nameof(record));

            var dBVersion = new DBVersion
            {
                Id = record.GetGuid(ColumnIndices.Id)
            };
            return dBVersion;
        }

        public static IReadOnlyList<DBVersion> ReadAll(SqlCeConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));

            using (SqlCeCommand cmd = connection.CreateCommand())
                return ReadAll(cmd);
        }

        public static IReadOnlyList<DBVersion> ReadAll(SqlCeCommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            // Overwrites the command's transaction, type and text so that it reads the whole table
            // directly; an empty table gives an empty list.
            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var dbDBVersions = new List<DBVersion>();
            using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);

                while (resultSet.Read())
                {
                    dbDBVersions.Add(Read(resultSet));
                }
            }
            return dbDBVersions;
        }

        /// <summary>
        /// Returns the row whose Id equals id, or null when no such row exists.
        /// </summary>
        public static DBVersion ReadOrDefault(SqlCeConnection connection, Guid id)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));

            // Naming the primary-key index is what lets Seek below search by Id.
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

                // Seek only positions the cursor; this Read makes the found row current before
                // Read(resultSet) maps it.
                resultSet.Read();

                return Read(resultSet);
            }
        }

        public static void Insert(DBVersion dBVersion, SqlCeResultSet resultSet)
        {
            if (dBVersion == null)
                throw new ArgumentNullException(nameof(dBVersion));
            if (resultSet == null)
                throw new ArgumentNullException(nameof(resultSet));

            var record = resultSet.CreateRecord();
            record.SetGuid(ColumnIndices.Id, dBVersion.Id);
            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Called right after a successful Seek: Read moves onto the found row, then UpdateChecked
        /// writes it back. No column is set first, because Id, the only mapped column, is the value
        /// just sought.
        /// </summary>
        public static void Update(DBVersion dBVersion, SqlCeResultSet record)
        {
            if (dBVersion == null)
                throw new ArgumentNullException(nameof(dBVersion));
            if (record == null)
                throw new ArgumentNullException(nameof(record));

            record.Read();
            record.UpdateChecked();
        }

        public static void UpdateOrInsert(DBVersion dBVersion, SqlCeTransaction transaction)
        {
            if (dBVersion == null)
                throw new ArgumentNullException(nameof(dBVersion));

            UpdateOrInsert(new[] { dBVersion }, transaction);
        }

        /// <summary>
        /// Passes an empty delete list, so only the upsert half of UpdateOrInsertAndDelete runs.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyCollection<DBVersion> dBVersions, SqlCeTransaction transaction)
        {
            UpdateOrInsertAndDelete(dBVersions, new Guid[0], transaction);
        }

        /// <summary>
        /// Upserts every item by Id, then deletes every listed id, all through one updatable result
        /// set inside transaction. onUpdate runs only for items that already existed, after their
        /// update; inserts do not trigger it. Because deletes come last, an id that is both
        /// upserted and listed for deletion ends up deleted. Ids that are not found are skipped
        /// without error.
        /// </summary>
        public static void UpdateOrInsertAndDelete
        (
            IReadOnlyCollection<DBVersion> dBVersions,
            IReadOnlyCollection<Guid> idsToDelete,
            SqlCeTransaction transaction,
            Action<DBVersion> onUpdate = null
        )
        {
            if (dBVersions == null)
                throw new ArgumentNullException(nameof(dBVersions));
            if (idsToDelete == null)
                throw new ArgumentNullException(nameof(idsToDelete));
            if (transaction == null)
                throw new ArgumentNullException(nameof(transaction));

            // The connection comes from the transaction and is cast to SqlCeConnection; the
            // primary-key index lets Seek find rows by Id.
            var sqlCeCommand = new SqlCeCommand(TableName, (SqlCeConnection)transaction.Connection, transaction)
            {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName
            };

            using (SqlCeCommand cmd = sqlCeCommand)
            using (SqlCeResultSet resultSet = cmd.ExecuteResultSet(ResultSetOptions.Updatable))
            {
                EnsureColumnIndices(resultSet);

                foreach (var dBVersion in dBVersions)
                {
                    var seekOk = resultSet.Seek(DbSeekOptions.FirstEqual, dBVersion.Id);
                    if (seekOk)
                    {
                        Update(dBVersion, resultSet);
                        onUpdate?.Invoke(dBVersion);
                    }
                    else
                        Insert(dBVersion, resultSet);
                }

                foreach (var idToDelete in idsToDelete)
                {
                    var seekOk = resultSet.Seek(DbSeekOptions.FirstEqual, idToDelete);
                    if (seekOk)
                    {
                        // Seek followed by Read lands on the matching row before Delete removes
                        // it.
                        resultSet.Read();
                        resultSet.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Holds the ordinal of the Id column, found by GetOrdinal using the name of the
        /// DBVersion.Id property.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int Id;

            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                this.Id = resultSet.GetOrdinal(nameof(Brarovo.CashServer.Data.DBVersion.Id));
            }
        }
    }
}
