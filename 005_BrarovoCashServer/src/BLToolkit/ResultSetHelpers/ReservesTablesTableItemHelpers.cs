/*
 * Keeps the ReservesTables link rows, each pairing a reserve id with a table id, in step with a
 * reserve's table list through table-direct SQL Server CE result sets. Column ordinals are cached
 * in a static container by the first EnsureColumnIndices call, which must happen before Read,
 * Insert or Update. UpdateOrInsert reconciles one reserve's rows with a list by position. Existing
 * rows are overwritten in order, surplus rows are deleted, and missing ones are appended.
 */
namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlServerCe;

    using Brarovo.CashServer.BLToolkit.DataAccessors.FrontEntities;

    internal static class ReservesTablesTableItemHelpers
    {
        public const string TableName = "ReservesTables";
        public const string PkIndexName = "PK_ReservesTables";

        #region ColumnIndices

        /// <summary>
        /// Set once by the first EnsureColumnIndices call and then shared by every call in this
        /// class.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                    throw new InvalidOperationException("Column indices for ReservesTablesTableItem haven't been initialized yet.");

                return columnIndices;
            }
        }

        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            if (columnIndices != null)
                return;

            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        internal class ColumnIndicesContainer
        {
            public readonly int ReserveId;
            public readonly int TableId;

            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                this.ReserveId = resultSet.GetOrdinal("ReserveId");
                this.TableId = resultSet.GetOrdinal("TableId");
            }
        }

        #endregion

        public static ReservesTablesTableItem Read(
            IDataRecord record)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            var newItem = new ReservesTablesTableItem
                              {
                                  ReserveId = record.GetGuid(ColumnIndices.ReserveId),
                                  TableId = record.GetGuid(ColumnIndices.TableId),
                              };

            return newItem;
        }

        public static IReadOnlyList<ReservesTablesTableItem> ReadAll(
            SqlCeConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");

            using (var command = connection.CreateCommand())
                return ReadAll(command);
        }

        public static IReadOnlyList<ReservesTablesTableItem> ReadAll(
            SqlCeCommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");
            
            // The command is reconfigured to read the whole table outside any transaction,
            // replacing any earlier text or transaction.
            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var result = new List<ReservesTablesTableItem>();

            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);

                while (resultSet.Read())
                    result.Add(Read(resultSet));
            }

            return result;
        }

        /// <summary>
        /// The ReserveId column comes from the reserveId argument, not from the item, so any
        /// ReserveId set on the item is not used.
        /// </summary>
        public static void Insert(ReservesTablesTableItem reservesTablesTableItem, Guid reserveId, SqlCeResultSet resultSet)
        {
            if (reservesTablesTableItem == null)
                throw new ArgumentNullException("reservesTablesTableItem");
            if (resultSet == null)
                throw new ArgumentNullException("resultSet");

            var record = resultSet.CreateRecord();
            record.SetGuid(ColumnIndices.ReserveId, reserveId);
            record.SetGuid(ColumnIndices.TableId, reservesTablesTableItem.TableId);

            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Rewrites only TableId on the current row and leaves ReserveId as it is. The cursor must
        /// already be on the row.
        /// </summary>
        public static void Update(ReservesTablesTableItem reservesTablesTableItem, SqlCeResultSet record)
        {
            if (reservesTablesTableItem == null)
                throw new ArgumentNullException("reservesTablesTableItem");
            if (record == null)
                throw new ArgumentNullException("record");
            
            record.SetGuid(ColumnIndices.TableId, reservesTablesTableItem.TableId);

            record.UpdateChecked();
        }

        /// <summary>
        /// The result set must be updatable and opened on an index whose leading key is ReserveId.
        /// Example: stored rows T1, T2, T3 with list [X, Y] gives T1 becoming X, T2 becoming Y and
        /// T3 deleted. Stored [T1] with list [X, Y, Z] gives T1 becoming X, then inserts of Y and
        /// Z.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyList<ReservesTablesTableItem> reservesTablesTableItems, Guid reserveId, SqlCeResultSet resultSet)
        {
            if (reservesTablesTableItems == null)
                throw new ArgumentNullException("reservesTablesTableItems");
            if (resultSet == null)
                throw new ArgumentNullException("resultSet");

            var index = 0;
            if (resultSet.Seek(DbSeekOptions.FirstEqual, reserveId))
            {
                while (resultSet.Read())
                {
                    // Rows come in index order, so the first row with another reserve id ends this
                    // reserve's block.
                    if (resultSet.GetGuid(ColumnIndices.ReserveId) != reserveId)
                        break;
                    // Once every list item has been placed, the remaining stored rows for this
                    // reserve are deleted.
                    if (index == reservesTablesTableItems.Count)
                        resultSet.Delete();
                    else
                    {
                        Update(reservesTablesTableItems[index], resultSet);
                        index++;
                    }
                }
            }
            // index counts the rows reused; items from that position on had no stored row and are
            // inserted. If the seek found nothing, index is 0 and every item is inserted.
            for (var i = index; i < reservesTablesTableItems.Count; i++)
                Insert(reservesTablesTableItems[i], reserveId, resultSet);
        }
    }
}
