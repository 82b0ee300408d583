/*
 * Stores and loads SavedImage rows in the "Images" table, which holds an Id and a binary Image
 * column, through SQL Server Compact TableDirect result sets. The column ordinals are cached
 * statically on the first call to EnsureColumnIndices, and the ColumnIndices getter throws if they
 * are used before that. ReadAll and ReadOrDefault read outside any transaction.
 * UpdateOrInsertAndDelete seeks each image's Id on the primary-key index inside the caller's
 * transaction, updates the image when the Id is found, inserts it otherwise, and then deletes the
 * listed ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.BLToolkit.DataAccessors;
using JetBrains.Annotations;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    internal static class SavedImageHelpers
    {
        public const string TableName = "Images";
        
        public const string PkIndexName = "PK_Images";

        /// <summary>
        /// Set once, by the first result set passed to EnsureColumnIndices, and reused for every
        /// later call in the process.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for SavedImage haven't been initialized yet.");
                }

                return columnIndices;
            }
        }

        /// <summary>
        /// Later calls return without checking the record they are given, so every result set must
        /// share the Images column layout.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            if (columnIndices != null)
            {
                return;
            }

            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        /// <summary>
        /// The record must already be positioned on a row. The Image value is cast directly to
        /// byte[], so a DBNull in that column makes the cast throw InvalidCastException.
        /// </summary>
        [NotNull]
        public static SavedImage Read([NotNull] IDataRecord record)
        {
            if (record == null) throw new ArgumentNullException("record");

            return new SavedImage
            {
                Id = record.GetGuid(ColumnIndices.Id),
                Image = (byte[])record.GetValue(ColumnIndices.Image)
            };
        }

        [NotNull, ItemNotNull]
        public static IReadOnlyList<SavedImage> ReadAll([NotNull] SqlCeConnection connection)
        {
            if (connection == null) throw new ArgumentNullException("connection");

            using (var command = connection.CreateCommand())
                return ReadAll(command);
        }

        /// <summary>
        /// Replaces the command's transaction, type and text. With TableDirect and no index set,
        /// every row of Images is returned in engine order, and an empty table gives an empty list.
        /// </summary>
        [NotNull, ItemNotNull]
        public static IReadOnlyList<SavedImage> ReadAll([NotNull] SqlCeCommand command)
        {
            if (command == null) throw new ArgumentNullException("command");

            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var savedImages = new List<SavedImage>();
            using (var dataRecords = command.ExecuteResultSet(ResultSetOptions.None))
            {
                // Must precede the Read calls, because Read looks up both columns through
                // ColumnIndices.
                EnsureColumnIndices(dataRecords);
                while (dataRecords.Read())
                {
                    savedImages.Add(Read(dataRecords));
                }
            }

            return savedImages;
        }

        /// <summary>
        /// Seeks the id on PK_Images and returns null when no row matches. Otherwise Read loads the
        /// found row before it is mapped.
        /// </summary>
        [CanBeNull]
        public static SavedImage ReadOrDefault([NotNull] SqlCeConnection connection, Guid id)
        {
            if (connection == null) throw new ArgumentNullException("connection");

            using (var command = new SqlCeCommand(TableName, connection)
            {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName,
                Transaction = null
            })
            using (var dataRecords = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(dataRecords);
                if (!dataRecords.Seek(DbSeekOptions.FirstEqual, id))
                {
                    return null;
                }

                dataRecords.Read();
                return Read(dataRecords);
            }
        }

        /// <summary>
        /// resultSet must be updatable and ColumnIndices already initialized. The byte array is
        /// passed to SetValue unchanged.
        /// </summary>
        public static void Insert([NotNull] SavedImage savedImage, [NotNull] SqlCeResultSet resultSet)
        {
            if (savedImage == null) throw new ArgumentNullException("savedImage");
            if (resultSet == null) throw new ArgumentNullException("resultSet");

            var record = resultSet.CreateRecord();
            record.SetGuid(ColumnIndices.Id, savedImage.Id);
            record.SetValue(ColumnIndices.Image, savedImage.Image);
            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// The cursor must already be on the target row from a Seek, and Read loads it. Only Image
        /// is rewritten, because Id is the key the row was found by.
        /// </summary>
        public static void Update([NotNull] SavedImage savedImage, [NotNull] SqlCeResultSet record)
        {
            if (savedImage == null) throw new ArgumentNullException("savedImage");
            if (record == null) throw new ArgumentNullException("record");

            record.Read();
            record.SetValue(ColumnIndices.Image, savedImage.Image);
            record.UpdateChecked();
        }

        public static void UpdateOrInsert([NotNull] SavedImage savedImage, [NotNull] SqlCeTransaction transaction)
        {
            if (savedImage == null) throw new ArgumentNullException("savedImage");

            // Puts the single image in an array and sends it down the batch path.
            UpdateOrInsert(new[] { savedImage }, transaction);
        }

        public static void UpdateOrInsert([NotNull, ItemNotNull] IReadOnlyCollection<SavedImage> savedImages, [NotNull] SqlCeTransaction transaction)
        {
            // Uses an empty id list, so no row is deleted.
            UpdateOrInsertAndDelete(savedImages, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Runs in the caller's transaction, so committing is up to the caller. Upserts happen
        /// before deletes, which means an id listed in both collections is removed. onUpdate is
        /// invoked only for images that matched an existing row.
        /// </summary>
        public static void UpdateOrInsertAndDelete([NotNull, ItemNotNull] IReadOnlyCollection<SavedImage> savedImages, [NotNull, ItemNotNull] IReadOnlyCollection<Guid> idsToDelete, [NotNull] SqlCeTransaction transaction, [CanBeNull] Action<SavedImage> onUpdate = null)
        {
            if (savedImages == null) throw new ArgumentNullException("savedImages");
            if (idsToDelete == null) throw new ArgumentNullException("idsToDelete");
            if (transaction == null) throw new ArgumentNullException("transaction");

            using (var command = new SqlCeCommand(TableName, (SqlCeConnection)transaction.Connection, transaction)
            {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName
            })
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
            {
                EnsureColumnIndices(resultSet);
                
                foreach (var savedImage in savedImages)
                {
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, savedImage.Id))
                    {
                        Update(savedImage, resultSet);
                        onUpdate?.Invoke(savedImage);
                    }
                    else
                    {
                        Insert(savedImage, resultSet);
                    }
                }

                foreach (var id in idsToDelete)
                {
                    // Missing ids are ignored. Read positions the result set on the found row so
                    // that Delete removes it.
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, id))
                    {
                        resultSet.Read();
                        resultSet.Delete();
                    }
                }
            }
        }

        #region ColumnIndicesContainer Class

        internal sealed class ColumnIndicesContainer
        {
            public readonly int Id;
            public readonly int Image;

            /// <summary>
            /// Looks up both columns by name. GetOrdinal throws if either column is absent.
            /// </summary>
            public ColumnIndicesContainer([NotNull] IDataRecord resultSet)
            {
                Id = resultSet.GetOrdinal("Id");
                Image = resultSet.GetOrdinal("Image");
            }
        }

        #endregion
    }
}
