/*
 * Maps rows of the EgaisMarksInfo table to EgaisMarkInfo objects and back. Each row is identified
 * by the three-part key MarkSigned, FsRarIdOrganization and BRegId. Reads go through a shared
 * cache of column ordinals that EnsureColumnIndices fills from the first reader it is given. Read
 * then copies a row into a new object without any deserialization context. Writes use
 * parameterized INSERT and UPDATE statements, and UpdateOrInsertAndDelete combines them inside a
 * caller-owned transaction: update first, insert when no row matched, then delete by key.
 */
namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using Brarovo.Framework.Reflection;
    using Brarovo.CashServer.Data;

    internal static class EgaisMarkInfoHelpers
    {
        public const string TableName = "EgaisMarksInfo";
        public const string PkIndexName = "PK_EgaisMarksInfo";

        /// <summary>
        /// Stores the position of each column; here every column name equals the property name, so
        /// each lookup uses nameof.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int MarkSigned;
            public readonly int AlcCode;
            public readonly int FsRarIdOrganization;
            public readonly int BRegId;
            public readonly int DateTo;
            public readonly int MarkCount;

            public ColumnIndicesContainer(IDataRecord record)
            {
                this.MarkSigned = record.GetOrdinal(nameof(MarkSigned));
                this.AlcCode = record.GetOrdinal(nameof(AlcCode));
                this.FsRarIdOrganization = record.GetOrdinal(nameof(FsRarIdOrganization));
                this.BRegId = record.GetOrdinal(nameof(BRegId));
                this.DateTo = record.GetOrdinal(nameof(DateTo));
                this.MarkCount = record.GetOrdinal(nameof(MarkCount));
            }
        }

        /// <summary>
        /// Shared by every reader in the process and set only once, so all later result sets are
        /// read with the first reader's ordinals.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                // Reached when Read is used before any query method has filled the cache.
                if (columnIndices is null)
                {
                    throw new InvalidOperationException($"Column indices for {nameof(EgaisMarkInfo)} haven't been initialized yet.");
                }

                return columnIndices;
            }
        }

        internal static void EnsureColumnIndices(IDataRecord record)
        {
            // Only the first call builds the container; later calls return at once.
            if (!(columnIndices is null))
            {
                return;
            }

            columnIndices = new ColumnIndicesContainer(record);
        }

        /// <summary>
        /// Builds a new EgaisMarkInfo from the current row. Only AlcCode is checked for NULL; the
        /// key columns, DateTo and MarkCount are read directly through their typed getters.
        /// </summary>
        public static EgaisMarkInfo Read(IDataRecord record)
        {
            if (record is null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            var result = new EgaisMarkInfo();

            result.MarkSigned = record.GetString(ColumnIndices.MarkSigned);
            result.AlcCode = record.IsDBNull(ColumnIndices.AlcCode) ? null : record.GetString(ColumnIndices.AlcCode);
            result.FsRarIdOrganization = record.GetString(ColumnIndices.FsRarIdOrganization);
            result.BRegId = record.GetString(ColumnIndices.BRegId);
            result.DateTo = record.GetDateTime(ColumnIndices.DateTo);
            result.MarkCount = record.GetInt32(ColumnIndices.MarkCount);

            return result;
        }

        /// <summary>
        /// Creates a command on the caller's connection, delegates to the command overload and
        /// disposes the command afterwards.
        /// </summary>
        public static IReadOnlyList<EgaisMarkInfo> ReadAll(IDbConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        public static IReadOnlyList<EgaisMarkInfo> ReadAll(IDbCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // The command is detached from any transaction and its text replaced before the
            // full-table read.
            command.Transaction = null;
            command.CommandText = $@"SELECT * FROM [{TableName}]";

            var result = new List<EgaisMarkInfo>();
            using (var reader = command.ExecuteReader())
            {
                // Called before the first Read so the ordinals are cached even for an empty table,
                // which yields an empty list.
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    result.Add(Read(reader));
                }
            }

            return result;
        }

        /// <summary>
        /// Looks up a row by the full composite key and returns null when no row matches all three
        /// values; if several did, only the first would be mapped.
        /// </summary>
        public static EgaisMarkInfo ReadOrDefault(IDbConnection connection, string markSigned, string fsRarIdOrganization, string bRegId)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            using (var command = connection.CreateCommand())
            {
                command.CommandText = $@"SELECT * FROM [{TableName}] WHERE [MarkSigned]=@MarkSigned AND [FsRarIdOrganization]=@FsRarIdOrganization AND [BRegId]=@BRegId";
                command.AddParameter("MarkSigned", markSigned);
                command.AddParameter("FsRarIdOrganization", fsRarIdOrganization);
                command.AddParameter("BRegId", bRegId);

                command.Transaction = null;
                using (var reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);
                    if (reader.Read())
                    {
                        var item = Read(reader);
                        return item;
                    }
                    return null;
                }
            }
        }

        public static EgaisMarkInfo ReadOrDefault(IDbCommand command, string markSigned, string fsRarIdOrganization, string bRegId)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = $@"SELECT * FROM [{TableName}] WHERE [MarkSigned]=@MarkSigned AND [FsRarIdOrganization]=@FsRarIdOrganization AND [BRegId]=@BRegId";
            // This overload may receive a reused command, so its old parameters are cleared before
            // the three key values are bound.
            command.Parameters.Clear();
            command.AddParameter("MarkSigned", markSigned);
            command.AddParameter("FsRarIdOrganization", fsRarIdOrganization);
            command.AddParameter("BRegId", bRegId);

            command.Transaction = null;
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                if (reader.Read())
                {
                    var item = Read(reader);
                    return item;
                }
                return null;
            }
        }

        /// <summary>
        /// Writes all six columns and returns the row count from ExecuteNonQueryChecked. The caller
        /// supplies the command and any transaction on it.
        /// </summary>
        public static int Insert(EgaisMarkInfo egaisMarkInfo, IDbCommand command)
        {
            if (egaisMarkInfo is null)
            {
                throw new ArgumentNullException(nameof(egaisMarkInfo));
            }

            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = $@"INSERT INTO [{TableName}] ([{nameof(egaisMarkInfo.MarkSigned)}], [{nameof(egaisMarkInfo.AlcCode)}], [{nameof(egaisMarkInfo.FsRarIdOrganization)}], [{nameof(egaisMarkInfo.BRegId)}], [{nameof(egaisMarkInfo.DateTo)}], [{nameof(egaisMarkInfo.MarkCount)}]) VALUES (@{nameof(egaisMarkInfo.MarkSigned)}, @{nameof(egaisMarkInfo.AlcCode)}, @{nameof(egaisMarkInfo.FsRarIdOrganization)}, @{nameof(egaisMarkInfo.BRegId)}, @{nameof(egaisMarkInfo.DateTo)}, @{nameof(egaisMarkInfo.MarkCount)})";

            command.Parameters.Clear();
            command.AddParameter(nameof(egaisMarkInfo.MarkSigned), egaisMarkInfo.MarkSigned);
            // Only AlcCode is mapped from null to DBNull.Value; the other values are bound as they
            // are.
            if (egaisMarkInfo.AlcCode != null)
            {
                command.AddParameter(nameof(egaisMarkInfo.AlcCode), egaisMarkInfo.AlcCode);
            }
            else
            {
                command.AddParameter(nameof(egaisMarkInfo.AlcCode), DBNull.Value);
            }

            command.AddParameter(nameof(egaisMarkInfo.FsRarIdOrganization), egaisMarkInfo.FsRarIdOrganization);
            command.AddParameter(nameof(egaisMarkInfo.BRegId), egaisMarkInfo.BRegId);
            command.AddParameter(nameof(egaisMarkInfo.DateTo), egaisMarkInfo.DateTo);
            command.AddParameter(nameof(egaisMarkInfo.MarkCount), egaisMarkInfo.MarkCount);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// The three key columns appear only in the WHERE clause and are never changed. Only
        /// AlcCode, DateTo and MarkCount are overwritten, and the returned count tells
        /// UpdateOrInsertAndDelete whether the keyed row existed.
        /// </summary>
        public static int Update(EgaisMarkInfo egaisMarkInfo, IDbCommand command)
        {
            if (egaisMarkInfo is null)
            {
                throw new ArgumentNullException(nameof(egaisMarkInfo));
            }

            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = $@"UPDATE [{TableName}] SET [{nameof(egaisMarkInfo.AlcCode)}]=@{nameof(egaisMarkInfo.AlcCode)}, [{nameof(egaisMarkInfo.DateTo)}]=@{nameof(egaisMarkInfo.DateTo)}, [{nameof(egaisMarkInfo.MarkCount)}]=@{nameof(egaisMarkInfo.MarkCount)} WHERE [{nameof(egaisMarkInfo.MarkSigned)}]=@{nameof(egaisMarkInfo.MarkSigned)} AND [{nameof(egaisMarkInfo.FsRarIdOrganization)}]=@{nameof(egaisMarkInfo.FsRarIdOrganization)} AND [{nameof(egaisMarkInfo.BRegId)}]=@{nameof(egaisMarkInfo.BRegId)}";

            // Cleared first because the same command serves every statement in
            // UpdateOrInsertAndDelete.
            command.Parameters.Clear();
            command.AddParameter(nameof(egaisMarkInfo.MarkSigned), egaisMarkInfo.MarkSigned);
            command.AddParameter(nameof(egaisMarkInfo.FsRarIdOrganization), egaisMarkInfo.FsRarIdOrganization);
            command.AddParameter(nameof(egaisMarkInfo.BRegId), egaisMarkInfo.BRegId);
            if (egaisMarkInfo.AlcCode != null)
            {
                command.AddParameter(nameof(egaisMarkInfo.AlcCode), egaisMarkInfo.AlcCode);
            }
            else
            {
                command.AddParameter(nameof(egaisMarkInfo.AlcCode), DBNull.Value);
            }

            command.AddParameter(nameof(egaisMarkInfo.DateTo), egaisMarkInfo.DateTo);
            command.AddParameter(nameof(egaisMarkInfo.MarkCount), egaisMarkInfo.MarkCount);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Wraps the single item in a one-element array and takes the same path, with no deletes
        /// and no callback.
        /// </summary>
        public static void UpdateOrInsert(EgaisMarkInfo egaisMarkInfo, IDbTransaction transaction)
        {
            if (egaisMarkInfo == null)
            {
                throw new ArgumentNullException(nameof(egaisMarkInfo));
            }

            UpdateOrInsert(new[] { egaisMarkInfo }, transaction);
        }

        public static void UpdateOrInsert(IReadOnlyCollection<EgaisMarkInfo> egaisMarkInfos, IDbTransaction transaction)
        {
            // An empty tuple array means nothing is deleted, and no onUpdate callback is passed.
            UpdateOrInsertAndDelete(egaisMarkInfos, Array.Empty<(string MarkSigned, string FsRarIdOrganization, string BRegId)>(), transaction);
        }

        /// <summary>
        /// Runs every statement on one command bound to the caller's transaction; commit or
        /// rollback stays with the caller. Items are written before any delete, so a key present in
        /// both collections ends up removed.
        /// </summary>
        public static void UpdateOrInsertAndDelete(IReadOnlyCollection<EgaisMarkInfo> egaisMarkInfos, IReadOnlyCollection<(string MarkSigned, string FsRarIdOrganization, string BRegId)> idsToDelete, IDbTransaction transaction, Action<EgaisMarkInfo> onUpdate = null)
        {
            if (egaisMarkInfos == null)
            {
                throw new ArgumentNullException(nameof(egaisMarkInfos));
            }

            if (idsToDelete is null)
            {
                throw new ArgumentNullException(nameof(idsToDelete));
            }

            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            using (var command = transaction.Connection.CreateCommand())
            {
                command.Transaction = transaction;

                foreach (var item in egaisMarkInfos)
                {
                    var rows = Update(item, command);
                    // A count of 1 means a row with that key existed; any other count leads to an
                    // insert, and onUpdate runs only for updated items. Example: one item is
                    // already stored, one is new. The first update returns 1 and triggers
                    // onUpdate; the second returns 0 and is inserted.
                    if (rows == 1)
                    {
                        onUpdate?.Invoke(item);
                    }
                    else
                    {
                        Insert(item, command);
                    }
                }

                foreach (var id in idsToDelete)
                {
                    // Each tuple deletes the row matching all three of its key parts. The text is
                    // reset on every pass because Update and Insert overwrote it.
                    command.CommandText = $@"DELETE FROM [{TableName}] WHERE [MarkSigned]=@MarkSigned AND [FsRarIdOrganization]=@FsRarIdOrganization AND [BRegId]=@BRegId";
                    command.Parameters.Clear();
                    command.AddParameter("MarkSigned", id.MarkSigned);
                    command.AddParameter("FsRarIdOrganization", id.FsRarIdOrganization);
                    command.AddParameter("BRegId", id.BRegId);
                    command.ExecuteNonQueryChecked();
                }
            }
        }
    }
}
