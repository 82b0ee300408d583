/*
 * Maps rows of the MenuChangeDocuments table in a SQL Server Compact database to
 * MenuChangeDocument objects and back, using TableDirect commands and SqlCeResultSet cursors
 * instead of SQL text. Each method that opens a result set first passes it to EnsureColumnIndices.
 * That method caches the column ordinals in a static field shared by all later calls. Read, Insert
 * and Update then find their columns through ColumnIndices, which throws until the cache has been
 * filled. Lookups by Id use Seek on the primary key index, so single reads and the combined
 * update, insert and delete pass never scan the table.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using JetBrains.Annotations;
using BLToolkit.Mapping;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.CashServer.Data.PriceList;

using SqlCeRecord = System.Data.SqlServerCe.SqlCeUpdatableRecord;

#endregion

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    // ReSharper disable once InconsistentNaming
    internal static class MenuChangeDocumentHelpers
    {
        #region Constants and fields

        /// <summary>
        /// Used as the CommandText of TableDirect commands, so it must match the table name
        /// exactly; the key index name below is built from it as "PK_MenuChangeDocuments".
        /// </summary>
        public const string TableName = "MenuChangeDocuments";
        public const string PkIndexName = "PK_" + TableName;

        /// <summary>
        /// Only EnsureColumnIndices assigns this, and only while it is null. The ordinals of the
        /// first result set opened are kept for the rest of the process, so a later change to the
        /// table's column layout is not picked up.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        [NotNull]
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                // Reached when Read, Insert or Update runs before any ReadAll, ReadOrDefault or
                // UpdateOrInsertAndDelete call has opened a result set on this table.
                if (columnIndices == null)
                    throw new InvalidOperationException("Column indices for MenuChangeDocument haven't been initialized yet.");
                return columnIndices;
            }
        }

        #endregion

        #region Methods

        #region Reading

        internal static void EnsureColumnIndices([NotNull] IDataRecord resultSet)
        {
            if (columnIndices != null) return;
            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        /// <summary>
        /// Reads object from record.
        /// </summary>
        /// <remarks>Column indices should be initialized first.</remarks>
        [Pure]
        [MustUseReturnValue]
        public static MenuChangeDocument Read([NotNull] IDataRecord record)
        {
            if (record == null)
                throw new ArgumentNullException(nameof(record));

            // Only IntervalsString is checked for DBNull, which becomes null. The other four
            // columns are read with typed getters directly, so they are expected to hold values.
            return new MenuChangeDocument
            {
                Id = record.GetGuid(ColumnIndices.Id),
                Name = record.GetString(ColumnIndices.Name),
                DateFrom = record.GetDateTime(ColumnIndices.DateFrom),
                DateTo = record.GetDateTime(ColumnIndices.DateTo),
                IntervalsString = record.IsDBNull(ColumnIndices.IntervalsString) ? null : record.GetString(ColumnIndices.IntervalsString)
            };
        }

        /// <summary>
        /// Reads all records as a list.
        /// </summary>
        [NotNull]
        [Pure]
        [MustUseReturnValue]
        public static IReadOnlyList<MenuChangeDocument> ReadAll([NotNull] SqlCeConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));

            // The command is created here, configured and run by the overload below, and disposed
            // when that returns.
            using (var command = connection.CreateCommand())
                return ReadAll(command);
        }

        /// <summary>
        /// Reads all records as a list.
        /// </summary>
        [NotNull]
        [Pure]
        [MustUseReturnValue]
        public static IReadOnlyList<MenuChangeDocument> ReadAll([NotNull] SqlCeCommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            // The caller's command is changed in place: any transaction, command type or text set
            // on it before the call is overwritten for a TableDirect read of this table.
            command.Transaction = null; // No need for transaction in read-only mode
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var result = new List<MenuChangeDocument>();
            // ResultSetOptions.None opens a non-updatable cursor. An empty table gives an empty
            // list, never null.
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                // The ordinals must be cached before the first Read below, because Read takes
                // every column position from ColumnIndices.
                EnsureColumnIndices(resultSet);
                while (resultSet.Read())
                    result.Add(Read(resultSet));
            }
            return result;
        }

        /// <summary>
        /// Reads single record with specified Id. Returns null if there is no such record.
        /// </summary>
        [Pure]
        [MustUseReturnValue]
        public static MenuChangeDocument ReadOrDefault([NotNull] SqlCeConnection connection, Guid id)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));

            // Seek needs IndexName to be set; the Guid passed to Seek is matched against the
            // primary key index.
            using (var command = new SqlCeCommand(TableName, connection)
            {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName,
                Transaction = null // No need for transaction in read-only mode
            })
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);
                // Seek only positions the cursor, and the Read that follows moves onto the matched
                // row. When no row has this Id, the method returns null without reading.
                if (!resultSet.Seek(DbSeekOptions.FirstEqual, id))
                    return null;
                resultSet.Read();
                return Read(resultSet);
            }
        }
        #endregion

        #region Writing
        /// <summary>
        /// Inserts record into table.
        /// </summary>
        public static void Insert([NotNull] MenuChangeDocument menuChangeDocument, SqlCeResultSet resultSet)
        {
            if (menuChangeDocument == null) throw new ArgumentNullException(nameof(menuChangeDocument));
            if (resultSet == null) throw new ArgumentNullException(nameof(resultSet));

            // CreateRecord builds a detached record with this result set's column layout. Nothing
            // reaches the table until the record is inserted at the end.
            var record = resultSet.CreateRecord();

            record.SetGuid(ColumnIndices.Id, menuChangeDocument.Id);
            record.SetString(ColumnIndices.Name, menuChangeDocument.Name);
            record.SetDateTime(ColumnIndices.DateFrom, menuChangeDocument.DateFrom);
            record.SetDateTime(ColumnIndices.DateTo, menuChangeDocument.DateTo);
            // A null IntervalsString is stored through SetDefault, which leaves the column at its
            // declared default. Read turns a DBNull there back into null.
            if (menuChangeDocument.IntervalsString != null)
                record.SetString(ColumnIndices.IntervalsString, menuChangeDocument.IntervalsString);
            else
                record.SetDefault(ColumnIndices.IntervalsString);

            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Updates current record.
        /// </summary>
        /// <remarks>This method will do exactly one <see cref="SqlCeDataReader.Read"/> on passed result set, so it must point to the record being updated.</remarks>
        public static void Update([NotNull] MenuChangeDocument menuChangeDocument, [NotNull] SqlCeResultSet record)
        {
            if (menuChangeDocument == null) throw new ArgumentNullException(nameof(menuChangeDocument));
            if (record == null) throw new ArgumentNullException(nameof(record));

            // This Read moves the cursor from the Seek position onto the row itself.
            // UpdateOrInsertAndDelete calls Update straight after a successful Seek and does not
            // call Read itself.
            record.Read();

            // Id is not written, so the row keeps its key and only the other four columns change.
            record.SetString(ColumnIndices.Name, menuChangeDocument.Name);
            record.SetDateTime(ColumnIndices.DateFrom, menuChangeDocument.DateFrom);
            record.SetDateTime(ColumnIndices.DateTo, menuChangeDocument.DateTo);
            if (menuChangeDocument.IntervalsString != null)
                record.SetString(ColumnIndices.IntervalsString, menuChangeDocument.IntervalsString);
            else
                record.SetDefault(ColumnIndices.IntervalsString);

            record.UpdateChecked();
        }

        /// <summary>
        /// Updates single record or inserts new if there is no record with specified Id.
        /// </summary>
        public static void UpdateOrInsert([NotNull] MenuChangeDocument menuChangeDocument, SqlCeTransaction transaction)
        {
            if (menuChangeDocument == null) throw new ArgumentNullException(nameof(menuChangeDocument));

            // Wraps the document in a one-element array so it takes the same single result-set
            // pass as the batch overload.
            UpdateOrInsert(new[] { menuChangeDocument }, transaction);
        }

        public static void UpdateOrInsert([NotNull] IReadOnlyCollection<MenuChangeDocument> menuChangeDocuments, SqlCeTransaction transaction)
        {
            // An empty id list makes the combined pass do no deletions, and onUpdate stays null.
            UpdateOrInsertAndDelete(menuChangeDocuments, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Updates or inserts and/or deletes records in a single result set pass.
        /// Given ids are assumed to be unique.
        /// </summary>
        public static void UpdateOrInsertAndDelete(
            [NotNull] IReadOnlyCollection<MenuChangeDocument> menuChangeDocuments,
            [NotNull] IReadOnlyCollection<Guid> idsToDelete,
            [NotNull] SqlCeTransaction transaction,
            [CanBeNull] Action<MenuChangeDocument> onUpdate = null)
        {
            if (menuChangeDocuments == null) throw new ArgumentNullException(nameof(menuChangeDocuments));
            if (idsToDelete == null) throw new ArgumentNullException(nameof(idsToDelete));
            if (transaction == null) throw new ArgumentNullException(nameof(transaction));

            // The command runs on the transaction's connection and within that transaction, so
            // every change below commits or rolls back with the caller's work.
            using (var command = new SqlCeCommand(TableName, (SqlCeConnection)transaction.Connection, transaction)
            {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName
            })
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
            {
                EnsureColumnIndices(resultSet);

                // Each document is looked up by Id. A found row is overwritten through Update and
                // then reported to onUpdate; a missing one is inserted. For example, if A is
                // already stored and B is not, A is updated and passed to onUpdate, while B is
                // inserted without a callback.
                foreach (var menudocument in menuChangeDocuments)
                {
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, menudocument.Id))
                    {
                        Update(menudocument, resultSet);
                        onUpdate?.Invoke(menudocument);
                    }
                    else
                        Insert(menudocument, resultSet);
                }
                
                // Deletions run after all writes, so an Id present in both lists is written first
                // and then removed if Seek finds it. An Id with no row is skipped without error.
                foreach (var id in idsToDelete)
                {
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, id))
                    {
                        // Seek does not land on the row, so Read must move onto it before Delete
                        // removes the current row.
                        resultSet.Read();
                        resultSet.Delete();
                    }
                }
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Holds the ordinal of each of the five columns this helper reads or writes, resolved by
        /// name from the first result set.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int Id;
            public readonly int Name;
            public readonly int DateFrom;
            public readonly int DateTo;
            public readonly int IntervalsString;

            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                // GetOrdinal throws when a name is absent, so a table missing any of these columns
                // fails when the cache is built, before any row is read or written.
                Id = resultSet.GetOrdinal("Id");
                Name = resultSet.GetOrdinal("Name");
                DateFrom = resultSet.GetOrdinal("DateFrom");
                DateTo = resultSet.GetOrdinal("DateTo");
                IntervalsString = resultSet.GetOrdinal("IntervalsString");
            }
        }
    }
}
