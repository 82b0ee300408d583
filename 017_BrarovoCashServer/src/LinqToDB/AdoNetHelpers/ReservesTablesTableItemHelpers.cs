/*
 * Reads and writes the ReservesTables link rows, each pairing a reserve id with a table id. It
 * follows the same pattern as the Reserves helpers: a static cache of column ordinals, filled from
 * the first reader, feeds Read, and ReadAll runs a SELECT through it. Insert and Update fill a
 * reusable command and clear its parameters first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using Brarovo.CashServer.Data.Entities.Internal;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.LinqToDB.DataAccessors.FrontEntities;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    /// <summary>
    /// Static helpers for the ReservesTables link table, with their own column-ordinal cache
    /// separate from the Reserves one.
    /// </summary>
    internal static class ReservesTablesTableItemHelpers
    {
        /// <summary>
        /// Holds the ordinals of the two key columns of a link row.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            internal readonly int ReserveId;
            internal readonly int TableId;

            public ColumnIndicesContainer(IDataRecord record)
            {
                ReserveId = record.GetOrdinal("ReserveId");
                TableId = record.GetOrdinal("TableId");
            }
        }

        internal const string TableName = "ReservesTables";

        internal const string PkIndexName = "PK_ReservesTables";

        /// <summary>
        /// Set once by the first EnsureColumnIndices call and shared by every later Read.
        /// </summary>
        static private ColumnIndicesContainer columnIndices;

        static private ColumnIndicesContainer ColumnIndices
        {
            get { return columnIndices ?? throw new InvalidOperationException("Column indices for ReservesTablesTableItem haven't been initialized yet."); }
        }

        /// <summary>
        /// Later calls are no-ops, so the first reader's column layout is the one all reads rely
        /// on.
        /// </summary>
        static internal void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices != null)
                return;
            columnIndices = new ColumnIndicesContainer(record);
        }

        /// <summary>
        /// Builds a link item from the current row. EnsureColumnIndices must have run first, or
        /// ColumnIndices throws InvalidOperationException.
        /// </summary>
        internal static ReservesTablesTableItem Read(IDataRecord record)
        {
            if (record == null)
                throw new ArgumentNullException(nameof(record));

            var result = new ReservesTablesTableItem()
            {
                ReserveId = record.GetGuid(ColumnIndices.ReserveId),
                TableId = record.GetGuid(ColumnIndices.TableId),
            };
            return result;
        }

        /// <summary>
        /// Creates and disposes a command on the connection for a full-table read.
        /// </summary>
        internal static IReadOnlyList<ReservesTablesTableItem> ReadAll(IDbConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));

            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        /// <summary>
        /// Returns all link rows, or an empty list when there are none, running outside any
        /// transaction on the caller's command.
        /// </summary>
        internal static IReadOnlyList<ReservesTablesTableItem> ReadAll(IDbCommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            command.Transaction = null;
            command.CommandText = "SELECT * FROM [ReservesTables]";
            var results = new List<ReservesTablesTableItem>();
            using (var record = command.ExecuteReader())
            {
                EnsureColumnIndices(record);

                while (record.Read())
                    results.Add(Read(record));
                return results;
            }
        }

        /// <summary>
        /// Writes one link row. The reserve id comes from the reserveId argument, not from the
        /// item, so the caller decides which reserve the table is attached to.
        /// </summary>
        internal static int Insert(ReservesTablesTableItem reservesTablesTableItem, Guid reserveId, IDbCommand command)
        {
            if (reservesTablesTableItem == null)
                throw new ArgumentNullException(nameof(reservesTablesTableItem));
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            command.CommandText = "INSERT INTO [ReservesTables] ([ReserveId], [TableId]) VALUES (@ReserveId, @TableId)";
            command.Parameters.Clear();
            command.AddParameter("ReserveId", reserveId);
            command.AddParameter("TableId", reservesTablesTableItem.TableId);
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Matches on ReserveId and TableId and sets TableId to the same parameter, so a matching
        /// row keeps its values. The returned count shows whether that pair exists.
        /// </summary>
        internal static int Update(ReservesTablesTableItem reservesTablesTableItem, IDbCommand command)
        {
            if (reservesTablesTableItem == null)
                throw new ArgumentNullException(nameof(reservesTablesTableItem));
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            command.CommandText = $"UPDATE [ReservesTables] SET [TableId]=@TableId WHERE [ReserveId]=@ReserveId AND [TableId]=@TableId";
            command.Parameters.Clear();
            command.AddParameter("TableId", reservesTablesTableItem.TableId);
            command.AddParameter("ReserveId", reservesTablesTableItem.ReserveId);
            return command.ExecuteNonQueryChecked();
        }
    }
}
