/*
 * Maps rows of the EgaisProductsInfo table to EgaisProductInfo objects and back with plain ADO.NET
 * commands, keyed by AlcCode. Every read path runs a SELECT, calls EnsureColumnIndices on the open
 * reader so the column ordinals are looked up once and cached in static state, and then hands each
 * row to Read, which depends on that cache. Insert and Update each rewrite the text and parameters
 * of a command the caller supplies. UpdateOrInsertAndDelete drives them on one command inside a
 * transaction: it tries an update first, inserts when the update did not report exactly one row,
 * and then runs the deletes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    internal static class EgaisProductInfoHelpers
    {
        /// <summary>
        /// The SQL strings below write the table name inline, so changing this constant does not
        /// change any query in this class.
        /// </summary>
        public const string TableName = "EgaisProductsInfo";
        public const string PkIndexName = "PK_EgaisProductsInfo";

        /// <summary>
        /// Holds the ordinals for every reader in the process. It is set once by
        /// EnsureColumnIndices and never reset, so all later result sets are read as if their
        /// columns sit at the positions found in the first one.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;
        /// <summary>
        /// Throws until a read path has called EnsureColumnIndices, so Read fails on any record if
        /// no query through this class has run yet.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for EgaisProductInfo haven't been initialized yet.");
                }
                return columnIndices;
            }
        }

        /// <summary>
        /// The first caller wins, and later calls return at once even if their record has a
        /// different column layout. It is called with the reader before the first Read(), because
        /// GetOrdinal needs only the result schema and not a current row.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices != null)
            {
                return;
            }
            columnIndices = new ColumnIndicesContainer(record);
        }

        /// <summary>
        /// Builds one entity from the current row using the cached ordinals. AlcCode and FullName
        /// are read with no DBNull check, while Capacity and Packed turn DBNull into null. For
        /// example, a row with Capacity NULL and Packed true gives Capacity = null and Packed =
        /// true.
        /// </summary>
        public static EgaisProductInfo Read(IDataRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }
            return new EgaisProductInfo
            {
                AlcCode = record.GetString(ColumnIndices.AlcCode),
                FullName = record.GetString(ColumnIndices.FullName),
                Capacity = record.IsDBNull(ColumnIndices.Capacity) ? null : record.GetDecimal(ColumnIndices.Capacity),
                Packed = record.IsDBNull(ColumnIndices.Packed) ? null : record.GetBoolean(ColumnIndices.Packed),
            };
        }

        /// <summary>
        /// Creates its own command and disposes of it after the rows are read. Nothing here opens
        /// the connection, so the caller must open it first.
        /// </summary>
        public static IReadOnlyList<EgaisProductInfo> ReadAll(IDbConnection connection)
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

        /// <summary>
        /// Reuses the given command: it clears the transaction and replaces the text, but leaves
        /// the existing parameters in place. Loads the whole table into memory, so an empty table
        /// yields an empty list rather than null.
        /// </summary>
        public static IReadOnlyList<EgaisProductInfo> ReadAll(IDbCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            // With no transaction set, the query runs outside any transaction the command was
            // enlisted in.
            command.Transaction = null;
            command.CommandText = "SELECT * FROM [EgaisProductsInfo]";
            var rows = new List<EgaisProductInfo>();
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    rows.Add(Read(reader));
                }
            }
            return rows;
        }

        /// <summary>
        /// Looks up one row by key on a new command, so no old parameters need clearing. Returns
        /// the first matching row, or null when none matches.
        /// </summary>
        public static EgaisProductInfo ReadOrDefault(IDbConnection connection, string alcCode)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM [EgaisProductsInfo] WHERE [AlcCode]=@AlcCode";
                command.AddParameter("AlcCode", alcCode);
                command.Transaction = null;
                using (var reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);
                    // AlcCode is the key that updates and deletes match on, so at most one row is
                    // expected, and only the first one is read.
                    if (reader.Read())
                    {
                        return Read(reader);
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Does the same lookup on a command the caller supplies. Parameters.Clear() is needed
        /// because the command may still carry parameters from an earlier Insert, Update or query.
        /// </summary>
        public static EgaisProductInfo ReadOrDefault(IDbCommand command, string alcCode)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            command.CommandText = "SELECT * FROM [EgaisProductsInfo] WHERE [AlcCode]=@AlcCode";
            command.Parameters.Clear();
            command.AddParameter("AlcCode", alcCode);
            command.Transaction = null;
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                if (reader.Read())
                {
                    return Read(reader);
                }
                return null;
            }
        }

        /// <summary>
        /// Binds all four columns as parameters named after them. When Capacity or Packed has no
        /// value it is passed as DBNull.Value, so the column is stored as SQL NULL. The command
        /// keeps whatever transaction the caller set.
        /// </summary>
        public static int Insert(EgaisProductInfo egaisProductInfo, IDbCommand command)
        {
            if (egaisProductInfo == null)
            {
                throw new ArgumentNullException(nameof(egaisProductInfo));
            }
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            command.CommandText = "INSERT INTO [EgaisProductsInfo] ([AlcCode], [FullName], [Capacity], [Packed]) VALUES (@AlcCode, @FullName, @Capacity, @Packed)";
            command.Parameters.Clear();
            command.AddParameter("AlcCode", egaisProductInfo.AlcCode);
            command.AddParameter("FullName", egaisProductInfo.FullName);
            if (egaisProductInfo.Capacity.HasValue)
            {
                command.AddParameter("Capacity", egaisProductInfo.Capacity.Value);
            }
            else
            {
                command.AddParameter("Capacity", DBNull.Value);
            }
            if (egaisProductInfo.Packed.HasValue)
            {
                command.AddParameter("Packed", egaisProductInfo.Packed.Value);
            }
            else
            {
                command.AddParameter("Packed", DBNull.Value);
            }
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Overwrites FullName, Capacity and Packed in the row whose AlcCode matches; AlcCode is
        /// used only in the WHERE clause. UpdateOrInsertAndDelete compares the count returned here
        /// with 1 to decide whether the row already existed.
        /// </summary>
        public static int Update(EgaisProductInfo egaisProductInfo, IDbCommand command)
        {
            if (egaisProductInfo == null)
            {
                throw new ArgumentNullException(nameof(egaisProductInfo));
            }
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            command.CommandText = "UPDATE [EgaisProductsInfo] SET [FullName]=@FullName, [Capacity]=@Capacity, [Packed]=@Packed WHERE [AlcCode]=@AlcCode";
            command.Parameters.Clear();
            command.AddParameter("AlcCode", egaisProductInfo.AlcCode);
            command.AddParameter("FullName", egaisProductInfo.FullName);
            if (egaisProductInfo.Capacity.HasValue)
            {
                command.AddParameter("Capacity", egaisProductInfo.Capacity.Value);
            }
            else
            {
                command.AddParameter("Capacity", DBNull.Value);
            }
            if (egaisProductInfo.Packed.HasValue)
            {
                command.AddParameter("Packed", egaisProductInfo.Packed.Value);
            }
            else
            {
                command.AddParameter("Packed", DBNull.Value);
            }
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Wraps the single item in a one-element array and sends it down the batch path. It checks
        /// the item for null first, because the batch path checks only the collection.
        /// </summary>
        public static void UpdateOrInsert(EgaisProductInfo egaisProductInfo, IDbTransaction transaction)
        {
            if (egaisProductInfo == null)
            {
                throw new ArgumentNullException(nameof(egaisProductInfo));
            }
            UpdateOrInsert(new[] { egaisProductInfo }, transaction);
        }

        /// <summary>
        /// Upserts without deleting by passing an empty delete list. UpdateOrInsertAndDelete
        /// performs the null checks on the collection and the transaction.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyCollection<EgaisProductInfo> egaisProductInfos, IDbTransaction transaction)
        {
            UpdateOrInsertAndDelete(
                egaisProductInfos: egaisProductInfos,
                idsToDelete: Array.Empty<string>(),
                transaction: transaction);
        }

        /// <summary>
        /// All statements share one command bound to the transaction, so they succeed or roll back
        /// together, and committing is left to the caller. Each item is updated first; a count of 1
        /// triggers onUpdate, and any other count triggers an insert. For example, with A already
        /// stored and B new, the calls run UPDATE A (1, onUpdate(A)) and then UPDATE B (0, INSERT
        /// B). Deletes run after every upsert, so a key that appears in both lists ends up deleted.
        /// </summary>
        public static void UpdateOrInsertAndDelete(
            IReadOnlyCollection<EgaisProductInfo> egaisProductInfos,
            IReadOnlyCollection<string> idsToDelete,
            IDbTransaction transaction,
            Action<EgaisProductInfo> onUpdate = null)
        {
            if (egaisProductInfos == null)
            {
                throw new ArgumentNullException(nameof(egaisProductInfos));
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
                // The transaction is set once here. Update and Insert keep it, while the read
                // methods that take a command set it to null, so they must not be called on this
                // command.
                command.Transaction = transaction;
                foreach (var egaisProductInfo in egaisProductInfos)
                {
                    var updated = Update(
                        egaisProductInfo: egaisProductInfo,
                        command: command);
                    // Any count other than 1, including 0, leads to an insert, and onUpdate is not
                    // called for inserted items.
                    if (updated == 1)
                    {
                        onUpdate?.Invoke(egaisProductInfo);
                    }
                    else
                    {
                        Insert(
                            egaisProductInfo: egaisProductInfo,
                            command: command);
                    }
                }
                foreach (var id in idsToDelete)
                {
                    // The text is set on each pass because the command last held an upsert.
                    // Parameters are cleared so only the current key is bound.
                    command.CommandText = "DELETE FROM [EgaisProductsInfo] WHERE [AlcCode]=@AlcCode";
                    command.Parameters.Clear();
                    command.AddParameter("AlcCode", id);
                    command.ExecuteNonQueryChecked();
                }
            }
        }

        /// <summary>
        /// Ordinals of the four columns, looked up by name so the column order of SELECT * does not
        /// matter. A missing column makes GetOrdinal throw during construction.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int AlcCode;
            public readonly int FullName;
            public readonly int Capacity;
            public readonly int Packed;

            public ColumnIndicesContainer(IDataRecord record)
            {
                AlcCode = record.GetOrdinal("AlcCode");
                FullName = record.GetOrdinal("FullName");
                Capacity = record.GetOrdinal("Capacity");
                Packed = record.GetOrdinal("Packed");
            }
        }
    }
}
