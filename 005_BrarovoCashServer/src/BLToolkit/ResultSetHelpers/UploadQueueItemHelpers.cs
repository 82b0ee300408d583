/*
 * Maps rows of the UploadQueue table in a SQL Server Compact database to UploadQueueItem objects
 * and back, opening the table with TableDirect commands instead of SQL text. Column ordinals are
 * looked up from the first result set opened and cached in a static field shared by every reader
 * and writer here, so Read, Insert and Update depend on EnsureColumnIndices having run first.
 * Single-row lookups seek on the PK_UploadQueue index by the item's Index value. The batch method
 * opens one updatable result set inside the caller's transaction, upserts each item, then deletes
 * rows by key.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.Data.Entities.Events;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    internal static class UploadQueueItemHelpers
    {
        public const string TableName = "UploadQueue";
        public const string PkIndexName = "PK_UploadQueue";

        /// <summary>
        /// Null until EnsureColumnIndices runs, and never replaced afterwards, so the ordinals are
        /// fixed for the rest of the process.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;
        public static ColumnIndicesContainer ColumnIndices {
            get {
                // Reached when Read, Insert or Update is called before any method here has opened
                // a result set over the table.
                if (columnIndices is null) {
                    throw new System.InvalidOperationException("Column indices for UploadQueueItem haven't been initialized yet.");
                }
                return columnIndices;
            }
        }

        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            // The first caller wins; later result sets reuse these ordinals, which is correct only
            // while every result set over this table has the same column layout.
            if (!(columnIndices is null))
            {
                return;
            }
            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        internal class ColumnIndicesContainer
        {
            public readonly int Index;
            public readonly int Id;
            public readonly int Type;
            public readonly int IsDeleted;
            public readonly int Xml;

            /// <summary>
            /// GetOrdinal throws if a column is absent, so a table missing any of the five columns
            /// fails on the first open.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                Index = resultSet.GetOrdinal("Index");
                Id = resultSet.GetOrdinal("Id");
                Type = resultSet.GetOrdinal("Type");
                IsDeleted = resultSet.GetOrdinal("IsDeleted");
                Xml = resultSet.GetOrdinal("Xml");
            }
        }

        /// <summary>
        /// Reads only the current row, so the caller must already have positioned the record on a
        /// row.
        /// </summary>
        public static UploadQueueItem Read(IDataRecord record)
        {
            if (record is null) {
                throw new System.ArgumentNullException(nameof(record));
            }

            return new UploadQueueItem
            {
                Index = record.GetInt32(ColumnIndices.Index),
                Id = record.GetGuid(ColumnIndices.Id),
                Type = record.GetString(ColumnIndices.Type),
                IsDeleted = record.GetBoolean(ColumnIndices.IsDeleted),
                Xml = record.GetString(ColumnIndices.Xml),
            };
        }

        /// <summary>
        /// Owns and disposes the command; the overload below overwrites its type and text.
        /// </summary>
        public static IReadOnlyList<UploadQueueItem> ReadAll(SqlCeConnection connection)
        {
            if (connection is null)
            {
                throw new System.ArgumentNullException(nameof(connection));
            }

            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        public static IReadOnlyList<UploadQueueItem> ReadAll(SqlCeCommand command)
        {
            if (command is null)
            {
                throw new System.ArgumentNullException(nameof(command));
            }

            // Clears any transaction left on a reused command, so the read runs outside one.
            command.Transaction = null;
            // With TableDirect the command text is the table name and the whole table is returned
            // without a query.
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var result = new List<UploadQueueItem>();

            // Default options give a read-only result set.
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);

                while (resultSet.Read())
                {
                    result.Add(Read(resultSet));
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null when no row has the given Index.
        /// </summary>
        public static UploadQueueItem ReadOrDefault(SqlCeConnection connection, int index)
        {
            if (connection is null)
            {
                throw new System.ArgumentNullException(nameof(connection));
            }

            using (var command = new SqlCeCommand(TableName, connection) {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName,
                Transaction = null,
            })
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);

                // Seek only positions the cursor; the Read that follows is what makes the matching
                // row current before it is mapped.
                if (!resultSet.Seek(DbSeekOptions.FirstEqual, index))
                {
                    return null;
                }

                resultSet.Read();
                return Read(resultSet);
            }
        }

        /// <summary>
        /// Expects an updatable result set; all five columns, including the key Index, are written.
        /// </summary>
        public static void Insert(UploadQueueItem uploadQueueItem, SqlCeResultSet resultSet)
        {
            if (uploadQueueItem is null)
            {
                throw new System.ArgumentNullException(nameof(uploadQueueItem));
            }

            if (resultSet is null)
            {
                throw new System.ArgumentNullException(nameof(resultSet));
            }

            var record = resultSet.CreateRecord();
            record.SetInt32(ColumnIndices.Index, uploadQueueItem.Index);
            record.SetGuid(ColumnIndices.Id, uploadQueueItem.Id);
            record.SetString(ColumnIndices.Type, uploadQueueItem.Type);
            record.SetBoolean(ColumnIndices.IsDeleted, uploadQueueItem.IsDeleted);
            record.SetString(ColumnIndices.Xml, uploadQueueItem.Xml);

            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Expects the result set positioned by a successful Seek, and the Read below moves onto
        /// that row. Index is not rewritten, so the row keeps the key it was found by.
        /// </summary>
        public static void Update(UploadQueueItem uploadQueueItem, SqlCeResultSet record)
        {
            if (uploadQueueItem is null)
            {
                throw new System.ArgumentNullException(nameof(uploadQueueItem));
            }

            if (record is null)
            {
                throw new System.ArgumentNullException(nameof(record));
            }

            record.Read();

            record.SetGuid(ColumnIndices.Id, uploadQueueItem.Id);
            record.SetString(ColumnIndices.Type, uploadQueueItem.Type);
            record.SetBoolean(ColumnIndices.IsDeleted, uploadQueueItem.IsDeleted);
            record.SetString(ColumnIndices.Xml, uploadQueueItem.Xml);

            record.UpdateChecked();
        }

        public static void UpdateOrInsert(UploadQueueItem uploadQueueItem, SqlCeTransaction transaction)
        {
            if (uploadQueueItem is null)
            {
                throw new System.ArgumentNullException(nameof(uploadQueueItem));
            }

            // Wraps the item in a one-element array so the batch path does the work.
            UpdateOrInsert(new[] {uploadQueueItem}, transaction);
        }

        public static void UpdateOrInsert(IReadOnlyCollection<UploadQueueItem> uploadQueueItems, SqlCeTransaction transaction)
        {
            // An empty delete list means only the upsert pass does anything.
            UpdateOrInsertAndDelete(uploadQueueItems, System.Array.Empty<int>(), transaction);
        }

        /// <summary>
        /// onUpdate fires only for items that matched an existing row, after that row is updated;
        /// inserted items do not trigger it.
        /// </summary>
        public static void UpdateOrInsertAndDelete(IReadOnlyCollection<UploadQueueItem> uploadQueueItems, IReadOnlyCollection<int> idsToDelete, SqlCeTransaction transaction, System.Action<UploadQueueItem> onUpdate = null)
        {
            if (uploadQueueItems is null)
            {
                throw new System.ArgumentNullException(nameof(uploadQueueItems));
            }

            if (idsToDelete is null)
            {
                throw new System.ArgumentNullException(nameof(idsToDelete));
            }

            if (transaction is null)
            {
                throw new System.ArgumentNullException(nameof(transaction));
            }

            // The connection is taken from the transaction and the command enlisted in it, so
            // every change commits or rolls back with the caller's transaction.
            using (var command = new SqlCeCommand(TableName, (SqlCeConnection)transaction.Connection, transaction) {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName,
            })
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
            {
                EnsureColumnIndices(resultSet);

                // Items are handled in order; for example, with Index 3 already stored and 7
                // absent, row 3 is updated and reported through onUpdate, and row 7 is inserted.
                foreach (var uploadQueueItem in uploadQueueItems)
                {
                    // check whether index already exists
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, uploadQueueItem.Index))
                    {
                        Update(uploadQueueItem, resultSet);
                        onUpdate?.Invoke(uploadQueueItem);
                    }
                    else
                    {
                        Insert(uploadQueueItem, resultSet);
                    }
                }

                // Deletes run after all upserts, so an existing key that is both updated and
                // listed here ends up deleted. Values that match no row are skipped without error.
                foreach (var id in idsToDelete)
                {
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, id))
                    {
                        // As in Update, the Read after Seek makes the found row current so Delete
                        // removes that row.
                        resultSet.Read();
                        resultSet.Delete();
                    }
                }
            }
        }
    }
}
