/*
 * Reads and writes rows of the EgaisMarksInfo table of a SQL Server Compact database, where each
 * row is keyed by the triple of signed mark, organization id and BRegId. As in the other helpers,
 * the first method to open a result set caches the column ordinals in a static field, and Read,
 * Insert and Update rely on it. Reads need no deserialization context: they build a fresh
 * EgaisMarkInfo per row with no transaction. Upserts run in a caller-supplied transaction and seek
 * each item by the three-part key, then update or insert, then delete the listed keys.
 */
using Brarovo.CashServer.Data;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    internal static class EgaisMarkInfoHelpers
    {
        public const string TableName = "EgaisMarksInfo";

        public const string PkIndexName = "PK_EgaisMarksInfo";

        /// <summary>
        /// Filled by the first result set and then kept for the rest of the process.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Throws until a method that opens a result set has run, which makes that call a
        /// precondition for Insert and Update.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                    throw new InvalidOperationException("Column indices for EgaisMarkInfo haven't been initialized yet.");
                return columnIndices;
            }
        }

        /// <summary>
        /// Only the first call does anything; later result sets are not checked.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            if (columnIndices != null)
                return;
            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        /// <summary>
        /// Only AlcCode may be null in the database; the other columns are read directly, so a null
        /// in any of them throws here.
        /// </summary>
        public static EgaisMarkInfo Read(IDataRecord record)
        {
            if (record == null)
                throw new ArgumentNullException(nameof(record));
            return new EgaisMarkInfo()
            {
                MarkSigned = record.GetString(ColumnIndices.MarkSigned),
                AlcCode = record.IsDBNull(ColumnIndices.AlcCode) ? null : record.GetString(ColumnIndices.AlcCode),
                FsRarIdOrganization = record.GetString(ColumnIndices.FsRarIdOrganization),
                BRegId = record.GetString(ColumnIndices.BRegId),
                DateTo = record.GetDateTime(ColumnIndices.DateTo),
                MarkCount = record.GetInt32(ColumnIndices.MarkCount)
            };
        }

        /// <summary>
        /// Creates a command, reads the whole table through it, and disposes the command once the
        /// list is built.
        /// </summary>
        public static IReadOnlyList<EgaisMarkInfo> ReadAll(SqlCeConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));
            using (var command = connection.CreateCommand())
                return ReadAll(command);
        }

        /// <summary>
        /// Drops any transaction on the command and opens the table directly, returning every row,
        /// or an empty list for an empty table.
        /// </summary>
        public static IReadOnlyList<EgaisMarkInfo> ReadAll(SqlCeCommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            command.Transaction = (SqlCeTransaction)null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = "EgaisMarksInfo";
            List<EgaisMarkInfo> egaisMarkInfoList = new List<EgaisMarkInfo>();
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EgaisMarkInfoHelpers.EnsureColumnIndices((IDataRecord)resultSet);
                while (resultSet.Read())
                    egaisMarkInfoList.Add(EgaisMarkInfoHelpers.Read((IDataRecord)resultSet));
            }
            return (IReadOnlyList<EgaisMarkInfo>)egaisMarkInfoList;
        }

        /// <summary>
        /// The seek values follow the column order of the primary key index: mark, organization id,
        /// BRegId. Returns null when no row matches.
        /// </summary>
        public static EgaisMarkInfo ReadOrDefault(SqlCeConnection connection, string markSigned, string fsRarIdOrganization, string bRegId)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));
            using (var command = new SqlCeCommand("EgaisMarksInfo", connection) { CommandType = CommandType.TableDirect, IndexName = "PK_EgaisMarksInfo", Transaction = (SqlCeTransaction)null })
            {
                using (var record = command.ExecuteResultSet(ResultSetOptions.None))
                {
                    EgaisMarkInfoHelpers.EnsureColumnIndices((IDataRecord)record);
                    if (!record.Seek(DbSeekOptions.FirstEqual, new object[] { markSigned, fsRarIdOrganization, bRegId }))
                        return (EgaisMarkInfo)null;
                    // Seek only places the cursor; Read loads the row before it is read.
                    record.Read();
                    return EgaisMarkInfoHelpers.Read((IDataRecord)record);
                }
            }
        }

        /// <summary>
        /// All three key columns are written as given, and a null AlcCode stores the column default
        /// instead.
        /// </summary>
        public static void Insert(EgaisMarkInfo egaisMarkInfo, SqlCeResultSet resultSet)
        {
            if (egaisMarkInfo == null)
                throw new ArgumentNullException(nameof(egaisMarkInfo));
            if (resultSet == null)
                throw new ArgumentNullException(nameof(resultSet));
            var record = resultSet.CreateRecord();
            record.SetString(ColumnIndices.MarkSigned, egaisMarkInfo.MarkSigned);
            if (egaisMarkInfo.AlcCode != null)
                record.SetString(ColumnIndices.AlcCode, egaisMarkInfo.AlcCode);
            else
                record.SetDefault(ColumnIndices.AlcCode);
            record.SetString(ColumnIndices.FsRarIdOrganization, egaisMarkInfo.FsRarIdOrganization);
            record.SetString(ColumnIndices.BRegId, egaisMarkInfo.BRegId);
            record.SetDateTime(ColumnIndices.DateTo, egaisMarkInfo.DateTo);
            record.SetInt32(ColumnIndices.MarkCount, egaisMarkInfo.MarkCount);
            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// The row must already have been found by Seek. Only AlcCode, DateTo and MarkCount change;
        /// the three key columns stay as they are.
        /// </summary>
        public static void Update(EgaisMarkInfo egaisMarkInfo, SqlCeResultSet record)
        {
            if (egaisMarkInfo == null)
                throw new ArgumentNullException(nameof(egaisMarkInfo));
            if (record == null)
                throw new ArgumentNullException(nameof(record));
            record.Read();
            if (egaisMarkInfo.AlcCode != null)
                record.SetString(ColumnIndices.AlcCode, egaisMarkInfo.AlcCode);
            else
                record.SetDefault(ColumnIndices.AlcCode);
            record.SetDateTime(ColumnIndices.DateTo, egaisMarkInfo.DateTo);
            record.SetInt32(ColumnIndices.MarkCount, egaisMarkInfo.MarkCount);
            record.UpdateChecked();
        }

        /// <summary>
        /// Upserts one item through the batch path with no deletions and no callback.
        /// </summary>
        public static void UpdateOrInsert(EgaisMarkInfo egaisMarkInfo, SqlCeTransaction transaction)
        {
            if (egaisMarkInfo == null)
                throw new ArgumentNullException(nameof(egaisMarkInfo));
            UpdateOrInsert((IReadOnlyCollection<EgaisMarkInfo>)new EgaisMarkInfo[1] { egaisMarkInfo }, transaction);
        }

        public static void UpdateOrInsert(IReadOnlyCollection<EgaisMarkInfo> egaisMarkInfos, SqlCeTransaction transaction)
        {
            UpdateOrInsertAndDelete(egaisMarkInfos, (IReadOnlyCollection<(string MarkSigned, string FsRarIdOrganization, string BRegId)>)Array.Empty<(string, string, string)>(), transaction);
        }

        /// <summary>
        /// Uses one updatable, primary-key-indexed result set in the given transaction. Found keys
        /// are updated and passed to onUpdate, missing ones inserted, and then each key tuple in
        /// idsToDelete is removed if it exists. Because deletions come last, a key in both lists
        /// ends up deleted.
        /// </summary>
        public static void UpdateOrInsertAndDelete(IReadOnlyCollection<EgaisMarkInfo> egaisMarkInfos, 
                                                   IReadOnlyCollection<(string MarkSigned, string FsRarIdOrganization, string BRegId)> idsToDelete, 
                                                   SqlCeTransaction transaction, 
                                                   Action<EgaisMarkInfo> onUpdate = null)
        {
            if (egaisMarkInfos == null)
                throw new ArgumentNullException(nameof(egaisMarkInfos));
            if (idsToDelete == null)
                throw new ArgumentNullException(nameof(idsToDelete));
            if (transaction == null)
                throw new ArgumentNullException(nameof(transaction));
            using (var command = new SqlCeCommand("EgaisMarksInfo", (SqlCeConnection)transaction.Connection, transaction) { CommandType = CommandType.TableDirect, IndexName = "PK_EgaisMarksInfo" })
            {
                using (var record = command.ExecuteResultSet(ResultSetOptions.Updatable))
                {
                    EgaisMarkInfoHelpers.EnsureColumnIndices((IDataRecord)record);
                    foreach (var egaisMarkInfo in egaisMarkInfos)
                    {
                        if (record.Seek(DbSeekOptions.FirstEqual, new object[] { egaisMarkInfo.MarkSigned, egaisMarkInfo.FsRarIdOrganization, egaisMarkInfo.BRegId }))
                        {
                            EgaisMarkInfoHelpers.Update(egaisMarkInfo, record);
                            if (onUpdate != null)
                                onUpdate(egaisMarkInfo);
                        }
                        else
                            EgaisMarkInfoHelpers.Insert(egaisMarkInfo, record);
                    }

                    // Each tuple is split into the same three key values, in the order the seek
                    // uses.
                    foreach (var (markSigned, fsRarIdOrganization, bRegId) in idsToDelete)
                    {
                        if (record.Seek(DbSeekOptions.FirstEqual, new object[] { markSigned, fsRarIdOrganization, bRegId }))
                        {
                            record.Read();
                            record.Delete();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ordinals of the six columns, looked up by name once; GetOrdinal throws if a name is
        /// missing.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int MarkSigned;
            public readonly int AlcCode;
            public readonly int FsRarIdOrganization;
            public readonly int BRegId;
            public readonly int DateTo;
            public readonly int MarkCount;

            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                MarkSigned = resultSet.GetOrdinal("MarkSigned");
                AlcCode = resultSet.GetOrdinal("AlcCode");
                FsRarIdOrganization = resultSet.GetOrdinal("FsRarIdOrganization");
                BRegId = resultSet.GetOrdinal("BRegId");
                DateTo = resultSet.GetOrdinal("DateTo");
                MarkCount = resultSet.GetOrdinal("MarkCount");
            }
        }
    }
}
