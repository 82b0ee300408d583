/*
 * Maps rows of the UploadQueue table to UploadQueueItem objects and writes them back with
 * hand-written ADO.NET commands. ReadAll and ReadOrDefault run a SELECT, make sure column ordinals
 * are cached from the reader through EnsureColumnIndices, and then build each item with Read.
 * UpdateOrInsertAndDelete reuses one command inside the caller's transaction: it updates each item
 * by Index, inserts it only when the update does not report exactly one row, and finally deletes
 * the listed indices. The ordinals live in a static field shared by every caller, so Read works
 * only after EnsureColumnIndices has run once.
 */
using Brarovo.CashServer.Data.Entities.Events;
using System;
using System.Collections.Generic;
using System.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    internal static class UploadQueueItemHelpers
    {
        internal const string TableName = "UploadQueue";
        internal const string PkIndexName = "PK_UploadQueue";

        /// <summary>
        /// Filled from the first reader seen and never refreshed, so every later reader is read
        /// with these same ordinals.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;
        
        /// <summary>
        /// Throws if Read is reached before any EnsureColumnIndices call has filled the cache.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices
        {
            get 
            {
                return columnIndices ?? throw new InvalidOperationException($"Column indices for {nameof(UploadQueueItem)} haven't been initialized yet.");
            }
        }

        /// <summary>
        /// Only the first call builds the container; later calls do nothing, even when the record's
        /// column order differs.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices == null)
            {
                columnIndices = new ColumnIndicesContainer(record);
            }
        }

        internal static UploadQueueItem Read(IDataRecord record)
        {
            if (record == null) throw new ArgumentNullException(nameof(record));

            // Xml is the only column checked for DBNull; the other columns are read with no null
            // check.
            return new UploadQueueItem
            {
                Index = record.GetInt32(ColumnIndices.Index),
                Id = record.GetGuid(ColumnIndices.Id),
                Type = record.GetString(ColumnIndices.Type),
                IsDeleted = record.GetBoolean(ColumnIndices.IsDeleted),
                Xml = record.IsDBNull(ColumnIndices.Xml) ? null : record.GetString(ColumnIndices.Xml),
            };
        }

        internal static IReadOnlyList<UploadQueueItem> ReadAll(IDbConnection connection)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));

            using (IDbCommand c = connection.CreateCommand())
            {
                return ReadAll(c);
            }
        }
        
        /// <summary>
        /// The caller owns the command and disposes it; this method replaces its text and sets its
        /// transaction to null.
        /// </summary>
        internal static IReadOnlyList<UploadQueueItem> ReadAll(IDbCommand command)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));

            command.Transaction = null;
            command.CommandText = "SELECT * FROM [UploadQueue]";
            List<UploadQueueItem> result = new List<UploadQueueItem>();
            // Ordinals are resolved from the reader's schema before any row is read, so an empty
            // table still fills the cache and returns an empty list.
            using (IDataReader r = command.ExecuteReader())
            {
                EnsureColumnIndices(r);
                
                while (r.Read())
                {
                    result.Add(Read(r));
                }
                return result;
            }
        }

        /// <summary>
        /// Returns null when no row has this Index; if several rows match, only the first is read.
        /// </summary>
        internal static UploadQueueItem ReadOrDefault(IDbConnection connection, int index)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));

            using (IDbCommand c = connection.CreateCommand())
            {
                c.CommandText = "SELECT * FROM [UploadQueue] WHERE [Index]=@Index";
                c.AddParameter("Index", index);
                c.Transaction = null;
                
                using (IDataReader r = c.ExecuteReader())
                {
                    EnsureColumnIndices(r);
                    return r.Read() ? Read(r) : null;
                }
            }
        }

        /// <summary>
        /// Overwrites the caller's command text and parameters and clears its transaction, so any
        /// earlier setup on the command is lost.
        /// </summary>
        internal static UploadQueueItem ReadOrDefault(IDbCommand command, int index)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));

            command.CommandText = "SELECT * FROM [UploadQueue] WHERE [Index]=@Index";
            command.Parameters.Clear();
            command.AddParameter("Index", index);
            command.Transaction = null;
            
            using (IDataReader r = command.ExecuteReader())
            {
                EnsureColumnIndices(r);
                
                return r.Read() ? Read(r) : null;
            }
        }

        /// <summary>
        /// Writes every column including Index; the result is whatever ExecuteNonQueryChecked
        /// returns for the insert.
        /// </summary>
        internal static int Insert(UploadQueueItem uploadQueueItem, IDbCommand command)
        {
            if (uploadQueueItem == null) throw new ArgumentNullException(nameof(uploadQueueItem));
            if (command == null) throw new ArgumentNullException(nameof(command));

            command.CommandText = "INSERT INTO [UploadQueue] ([Index], [Id], [Type], [IsDeleted], [Xml]) VALUES (@Index, @Id, @Type, @IsDeleted, @Xml)";
            command.Parameters.Clear();
            command.AddParameter("Index", uploadQueueItem.Index);
            command.AddParameter("Id", uploadQueueItem.Id);
            command.AddParameter("Type", uploadQueueItem.Type);
            command.AddParameter("IsDeleted", uploadQueueItem.IsDeleted);
            // The cast to object lets a null Xml become DBNull.Value, which is stored as SQL NULL.
            command.AddParameter("Xml", (object)uploadQueueItem.Xml ?? DBNull.Value);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Rows are matched on Index, so this changes every column except the key itself.
        /// </summary>
        internal static int Update(UploadQueueItem uploadQueueItem, IDbCommand command)
        {
            if (uploadQueueItem == null) throw new ArgumentNullException(nameof(uploadQueueItem));
            if (command == null) throw new ArgumentNullException(nameof(command));

            command.CommandText = "UPDATE [UploadQueue] SET [Id]=@Id, [Type]=@Type, [IsDeleted]=@IsDeleted, [Xml]=@Xml WHERE [Index]=@Index";
            command.Parameters.Clear();
            command.AddParameter("Index", uploadQueueItem.Index);
            command.AddParameter("Id", uploadQueueItem.Id);
            command.AddParameter("Type", uploadQueueItem.Type);
            command.AddParameter("IsDeleted", uploadQueueItem.IsDeleted);
            command.AddParameter("Xml", (object)uploadQueueItem.Xml ?? DBNull.Value);

            return command.ExecuteNonQueryChecked();
        }

        internal static void UpdateOrInsert(UploadQueueItem uploadQueueItem, IDbTransaction transaction)
        {
            if (uploadQueueItem == null)
            {
                throw new ArgumentNullException(nameof(uploadQueueItem));
            }

            // Wraps the single item in a one-element array and passes it to the collection
            // overload.
            UpdateOrInsert(new[] {uploadQueueItem}, transaction);
        }

        internal static void UpdateOrInsert(IReadOnlyCollection<UploadQueueItem> uploadQueueItems, IDbTransaction transaction)
        {
            UpdateOrInsertAndDelete(uploadQueueItems, Array.Empty<int>(), transaction);
        }

        /// <summary>
        /// Example: items with Index 1 (row exists) and 5 (no row), and idsToDelete [1]. Item 1 is
        /// updated and passed to onUpdate, item 5 is inserted, and then row 1 is deleted. Deletes
        /// run after all upserts, so an index that is both upserted and deleted ends up absent.
        /// onUpdate is never called for inserted items.
        /// </summary>
        internal static void UpdateOrInsertAndDelete(IReadOnlyCollection<UploadQueueItem> uploadQueueItems, IReadOnlyCollection<int> idsToDelete, IDbTransaction transaction, Action<UploadQueueItem> onUpdate = null)
        {
            if (uploadQueueItems == null)
                throw new ArgumentNullException(nameof(uploadQueueItems));
            if (idsToDelete == null)
                throw new ArgumentNullException(nameof(idsToDelete));
            if (transaction == null)
                throw new ArgumentNullException(nameof(transaction));

            // The command comes from the transaction's connection and is bound to that
            // transaction, so every statement commits or rolls back with it; committing is left to
            // the caller.
            using (IDbCommand c = transaction.Connection.CreateCommand())
            {
                c.Transaction = transaction;

                foreach (UploadQueueItem uploadQueueItem in uploadQueueItems)
                {
                    // A count of exactly 1 means an existing row was updated; any other count
                    // falls through to Insert.
                    if (Update(uploadQueueItem, c) == 1)
                    {
                        onUpdate?.Invoke(uploadQueueItem);
                        continue;
                    }
                    Insert(uploadQueueItem, c);
                }
                foreach (int id in idsToDelete)
                {
                    // The values in idsToDelete are matched against the Index column, not against
                    // the Guid Id.
                    c.CommandText = "DELETE FROM [UploadQueue] WHERE [Index]=@Index";
                    c.Parameters.Clear();
                    c.AddParameter("Index", id);
                    c.ExecuteNonQueryChecked();
                }
            }
        }

        /// <summary>
        /// Holds the column ordinals of one reader, looked up by column name, so Read does not have
        /// to search for names on every row.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            internal readonly int Index;
            internal readonly int Id;
            internal readonly int Type;
            internal readonly int IsDeleted;
            internal readonly int Xml;

            public ColumnIndicesContainer(IDataRecord record)
            {
                Index = record.GetOrdinal("Index");
                Id = record.GetOrdinal("Id");
                Type = record.GetOrdinal("Type");
                IsDeleted = record.GetOrdinal("IsDeleted");
                Xml = record.GetOrdinal("Xml");
            }
        }
    }
}
