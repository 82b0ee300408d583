/*
 * Maps EgaisMarkInfo rows in the EgaisMarksInfo table to and from objects using plain ADO.NET
 * commands. Each row is identified by the three strings MarkSigned, FsRarIdOrganization and BRegId
 * taken together. Reads run SELECT * queries whose column ordinals are cached once in a static
 * container; Read then uses them to build each object directly, with no deserialization context.
 * Writes try an UPDATE on the three-part key and insert when no row changed, all through one
 * command on the caller's transaction. Deletions by key run after the upserts.
 */
using System.Collections.Generic;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using Brarovo.Data;
using System.Data;
using Brarovo.CashServer.Data;
using System;
using System.Collections.Generic;
using System.Text;
namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    internal static class EgaisMarkInfoHelpers
    {
        internal const string TableName = "EgaisMarksInfo";
        internal const string PkIndexName = "PK_EgaisMarksInfo";
        /// <summary>
        /// Filled from the first reader given to EnsureColumnIndices and never replaced, so all
        /// later reads rely on the same column positions.
        /// </summary>
        private static ColumnIndicesContainer columnIndices = null;
        /// <summary>
        /// Read fails here with InvalidOperationException when no reader has filled the cache yet.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices is null)
                {
                    throw new InvalidOperationException("Column indices for EgaisMarkInfo haven't been initialized yet.");
                }
                return columnIndices;
            }
        }
        /// <summary>
        /// Only the first call builds the cache; later records are ignored even if their columns
        /// differ.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices is null)
            {
                columnIndices = new ColumnIndicesContainer(record);
            }
        }

        /// <summary>
        /// Requires the record to be on a row and the cache to be filled. AlcCode is the only
        /// column checked for DBNull; the other five are read directly with typed getters.
        /// </summary>
        internal static EgaisMarkInfo Read(IDataRecord record)
        {
            if (record is null)
            {
                throw new ArgumentNullException(nameof(record));
            }
            return new EgaisMarkInfo
            {
                MarkSigned = record.GetString(ColumnIndices.MarkSigned),
                AlcCode = record.IsDBNull(ColumnIndices.AlcCode) ? null : record.GetString(ColumnIndices.AlcCode),
                FsRarIdOrganization = record.GetString(ColumnIndices.FsRarIdOrganization),
                BRegId = record.GetString(ColumnIndices.BRegId),
                DateTo = record.GetDateTime(ColumnIndices.DateTo),
                MarkCount = record.GetInt32(ColumnIndices.MarkCount),
            };
        }

        /// <summary>
        /// Creates its own command and disposes it after the list is built.
        /// </summary>
        internal static IReadOnlyList<EgaisMarkInfo> ReadAll(IDbConnection connection)
        {
            if (connection is null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            using (IDbCommand command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        /// <summary>
        /// Replaces the command text and clears the transaction before running; with no rows the
        /// result is an empty list.
        /// </summary>
        internal static IReadOnlyList<EgaisMarkInfo> ReadAll(IDbCommand command)
        {
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            command.Transaction = null;
            command.CommandText = "SELECT * FROM [EgaisMarksInfo]";
            List<EgaisMarkInfo> egaisMarkInfos = new List<EgaisMarkInfo>();
            using (IDataReader reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    egaisMarkInfos.Add(Read(reader));
                }
                return egaisMarkInfos;
            }
        }

        /// <summary>
        /// Looks up one row by all three key parts. Returns null when nothing matches, and only the
        /// first row is read when several do. The command is new, so there are no old parameters to
        /// clear.
        /// </summary>
        internal static EgaisMarkInfo? ReadOrDefault(IDbConnection connection, string markSigned, string fsRarIdOrganization, string bRegId)
        {
            if (connection is null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM [EgaisMarksInfo] WHERE [MarkSigned]=@MarkSigned AND [FsRarIdOrganization]=@FsRarIdOrganization AND [BRegId]=@BRegId";
                command.AddParameter("MarkSigned", markSigned);
                command.AddParameter("FsRarIdOrganization", fsRarIdOrganization);
                command.AddParameter("BRegId", bRegId);
                command.Transaction = null;
                using (IDataReader reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);
                    return reader.Read()
                        ? Read(reader)
                        : null;
                }
            }
        }

        /// <summary>
        /// Clears the reused command's parameters before binding the three key values, so values
        /// from an earlier statement do not remain. The query runs without a transaction.
        /// </summary>
        internal static EgaisMarkInfo? ReadOrDefault(IDbCommand command, string markSigned, string fsRarIdOrganization, string bRegId)
        {
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            command.CommandText = "SELECT * FROM [EgaisMarksInfo] WHERE [MarkSigned]=@MarkSigned AND [FsRarIdOrganization]=@FsRarIdOrganization AND [BRegId]=@BRegId";
            command.Parameters.Clear();
            command.AddParameter("MarkSigned", markSigned);
            command.AddParameter("FsRarIdOrganization", fsRarIdOrganization);
            command.AddParameter("BRegId", bRegId);
            command.Transaction = null;
            using (IDataReader reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                return reader.Read()
                    ? Read(reader)
                    : null;
            }
        }

        /// <summary>
        /// Inserts all six columns; only AlcCode is converted from null to DBNull.
        /// </summary>
        internal static int Insert(EgaisMarkInfo egaisMarkInfo, IDbCommand command)
        {
            if (egaisMarkInfo is null)
            {
                throw new ArgumentNullException(nameof(egaisMarkInfo));
            }
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            command.CommandText = "INSERT INTO [EgaisMarksInfo] ([MarkSigned], [AlcCode], [FsRarIdOrganization], [BRegId], [DateTo], [MarkCount]) " +
                "VALUES (@MarkSigned, @AlcCode, @FsRarIdOrganization, @BRegId, @DateTo, @MarkCount)";
            command.Parameters.Clear();
            command.AddParameter("MarkSigned", egaisMarkInfo.MarkSigned);
            command.AddParameter("AlcCode", (object)egaisMarkInfo.AlcCode ?? DBNull.Value);
            command.AddParameter("FsRarIdOrganization", egaisMarkInfo.FsRarIdOrganization);
            command.AddParameter("BRegId", egaisMarkInfo.BRegId);
            command.AddParameter("DateTo", egaisMarkInfo.DateTo);
            command.AddParameter("MarkCount", egaisMarkInfo.MarkCount);
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// The three key parts go only into the WHERE clause, so an update changes AlcCode, DateTo
        /// and MarkCount but never a key. A row that matches MarkSigned and FsRarIdOrganization but
        /// has a different BRegId is a separate row, so this returns 0 and the batch method inserts
        /// a new one.
        /// </summary>
        internal static int Update(EgaisMarkInfo egaisMarkInfo, IDbCommand command)
        {
            if (egaisMarkInfo is null)
            {
                throw new ArgumentNullException(nameof(egaisMarkInfo));
            }
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            command.CommandText = "UPDATE [EgaisMarksInfo] SET [AlcCode]=@AlcCode, [DateTo]=@DateTo, [MarkCount]=@MarkCount " +
                "WHERE [MarkSigned]=@MarkSigned AND [FsRarIdOrganization]=@FsRarIdOrganization AND [BRegId]=@BRegId";
            command.Parameters.Clear();
            command.AddParameter("MarkSigned", egaisMarkInfo.MarkSigned);
            command.AddParameter("FsRarIdOrganization", egaisMarkInfo.FsRarIdOrganization);
            command.AddParameter("BRegId", egaisMarkInfo.BRegId);
            command.AddParameter("AlcCode", (object)egaisMarkInfo.AlcCode ?? DBNull.Value);
            command.AddParameter("DateTo", egaisMarkInfo.DateTo);
            command.AddParameter("MarkCount", egaisMarkInfo.MarkCount);
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Sends the one item through the batch method as a single-element array.
        /// </summary>
        internal static void UpdateOrInsert(EgaisMarkInfo egaisMarkInfo, IDbTransaction transaction)
        {
            if (egaisMarkInfo is null)
            {
                throw new ArgumentNullException(nameof(egaisMarkInfo));
            }
            UpdateOrInsert(new[] { egaisMarkInfo }, transaction);
        }

        /// <summary>
        /// Passes an empty key list and no callback, so nothing is deleted.
        /// </summary>
        internal static void UpdateOrInsert(IReadOnlyCollection<EgaisMarkInfo> egaisMarkInfos, IDbTransaction transaction)
        {
            UpdateOrInsertAndDelete
            (
                egaisMarkInfos,
                idsToDelete: Array.Empty<ValueTuple<string, string, string>>(),
                transaction,
                onUpdate: null
            );
        }

        /// <summary>
        /// All statements share one command enlisted in transaction, which the caller commits or
        /// rolls back. Each item is updated first: exactly one affected row counts as an update and
        /// triggers onUpdate, and any other count leads to an insert. Deletion keys are processed
        /// after every upsert, so a key present in both lists is deleted at the end.
        /// </summary>
        internal static void UpdateOrInsertAndDelete
        (
            IReadOnlyCollection<EgaisMarkInfo> egaisMarkInfos,
            IReadOnlyCollection<(string markSigned, string fsRarIdOrganization, string bRegId)> idsToDelete,
            IDbTransaction transaction,
            Action<EgaisMarkInfo>? onUpdate = null
        )
        {
            if (egaisMarkInfos is null)
            {
                throw new ArgumentNullException(nameof(egaisMarkInfos));
            }
            if (idsToDelete is null)
            {
                throw new ArgumentNullException(nameof(idsToDelete));
            }
            if (transaction is null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }
            using (IDbCommand command = transaction.Connection.CreateCommand())
            {
                command.Transaction = transaction;
                foreach (EgaisMarkInfo egaisMarkInfo in egaisMarkInfos)
                {
                    if (Update(egaisMarkInfo, command) == 1)
                    {
                        onUpdate?.Invoke(egaisMarkInfo);
                    }
                    else
                    {
                        Insert(egaisMarkInfo, command);
                    }
                }
                // Each tuple is split into its three key parts. The text and parameters are reset
                // for every key because the command is shared with the earlier updates and
                // inserts.
                foreach ((string markSigned, string fsRarIdOrganization, string bRegId) in idsToDelete)
                {
                    command.CommandText = "DELETE FROM [EgaisMarksInfo] WHERE [MarkSigned]=@MarkSigned AND [FsRarIdOrganization]=@FsRarIdOrganization AND [BRegId]=@BRegId";
                    command.Parameters.Clear();
                    command.AddParameter("MarkSigned", markSigned);
                    command.AddParameter("FsRarIdOrganization", fsRarIdOrganization);
                    command.AddParameter("BRegId", bRegId);
                    command.ExecuteNonQueryChecked();
                }
            }
        }

        /// <summary>
        /// Holds the ordinal of each of the six columns, looked up once by name; GetOrdinal throws
        /// if a name is not in the result set.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {

            internal readonly int MarkSigned;
            internal readonly int AlcCode;
            internal readonly int FsRarIdOrganization;
            internal readonly int BRegId;
            internal readonly int DateTo;
            internal readonly int MarkCount;

            public ColumnIndicesContainer(IDataRecord record)
            {
                this.MarkSigned = record.GetOrdinal("MarkSigned");
                this.AlcCode = record.GetOrdinal("AlcCode");
                this.FsRarIdOrganization = record.GetOrdinal("FsRarIdOrganization");
                this.BRegId = record.GetOrdinal("BRegId");
                this.DateTo = record.GetOrdinal("DateTo");
                this.MarkCount = record.GetOrdinal("MarkCount");
            }
        }
    }
}
