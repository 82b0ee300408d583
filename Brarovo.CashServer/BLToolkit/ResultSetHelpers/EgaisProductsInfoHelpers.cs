/*
 * Writes EgaisProductInfo objects into a SQL Server Compact table through an updatable
 * SqlCeResultSet, addressing its three columns by cached ordinal. EnsureColumnIndices resolves the
 * ordinals once from a record of the table and stores them in a static field, which ColumnIndices
 * returns; Insert and Update both need that call to have happened first. Insert appends a new
 * record, while Update advances the given result set one row and overwrites that row.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.Data;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    /// <summary>
    /// See <see cref="CashServerDbManager.ResultSetHelpers"/>
    /// </summary>
    internal static class EgaisProductsInfoHelpers
    {
        /// <summary>
        /// Table name
        /// </summary>
        public const string TableName = "EgaisProductsInfo";

        /// <summary>
        /// See <see cref="CashServerDbManager.ResultSetHelpers"/>
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                // A missing EnsureColumnIndices call is reported here with a named message, before
                // any Set call is attempted.
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for EgaisProductsInfoHelpers haven't been initialized yet.");
                }
                return columnIndices;
            }
        }

        // Column indices for the reading methods
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// See <see cref="CashServerDbManager.ResultSetHelpers"/>
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            // Later calls return at once and keep the first layout, so all callers must pass
            // records of the same table shape.
            if (columnIndices != null)
            {
                return;
            }
            columnIndices = new ColumnIndicesContainer(resultSet);
        }


        /// <summary>
        /// See <see cref="CashServerDbManager.ResultSetHelpers"/>
        /// </summary>
        public static void Insert(EgaisProductInfo egaisProductInfo,
            SqlCeResultSet resultSet)
        {
            if (egaisProductInfo == null)
            {
                throw new ArgumentNullException("egaisProductInfo");
            }
            if (resultSet == null)
            {
                throw new ArgumentNullException("resultSet");
            }
            // The new record is filled below and only becomes a row when resultSet.Insert is
            // called.
            var record = resultSet.CreateRecord();
            record.SetString(ColumnIndices.AlcCode, egaisProductInfo.AlcCode);
            record.SetString(ColumnIndices.FullName, egaisProductInfo.FullName);
            // A null Capacity is written as the column default via SetDefault; a value such as 0.5
            // is stored through SetDecimal.
            if (egaisProductInfo.Capacity.HasValue)
            {
                record.SetDecimal(ColumnIndices.Capacity, egaisProductInfo.Capacity.Value);
            }
            else
            {
                record.SetDefault(ColumnIndices.Capacity);
            }
            resultSet.Insert(record);
        }

        /// <summary>
        /// See <see cref="CashServerDbManager.ResultSetHelpers"/>
        /// </summary>
        public static void Update(EgaisProductInfo egaisProductInfo, SqlCeResultSet record)
        {
            if (egaisProductInfo == null)
            {
                throw new ArgumentNullException("egaisProductInfo");
            }
            if (record == null)
            {
                throw new ArgumentNullException("record");
            }
            // Read advances to the next row, which must be the product row to overwrite, since the
            // Set calls below write into whatever row that is.
            record.Read();
            record.SetString(ColumnIndices.AlcCode, egaisProductInfo.AlcCode);
            record.SetString(ColumnIndices.FullName, egaisProductInfo.FullName);
            if (egaisProductInfo.Capacity.HasValue)
            {
                record.SetDecimal(ColumnIndices.Capacity, egaisProductInfo.Capacity.Value);
            }
            else
            {
                record.SetDefault(ColumnIndices.Capacity);
            }
            // Saves the values staged on the current row; without this call they are not written
            // to the table.
            record.Update();
        }

        // Данный класс поддерживает итерацию по номерам индексов, но не имена.
        // Так было сделано, чтобы избежать ошибок обращения к не существующему названию столбца.
        internal class ColumnIndicesContainer
        {
            /// <summary>
            /// Each field is the ordinal of the column of the same name, e.g. 2 for Capacity if it
            /// is the table's third column.
            /// </summary>
            public readonly int AlcCode;
            public readonly int FullName;
            public readonly int Capacity;

            /// <summary>
            /// GetOrdinal throws IndexOutOfRangeException for a missing column name, so a schema
            /// mismatch surfaces once, while the container is built.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                AlcCode = resultSet.GetOrdinal("AlcCode");
                FullName = resultSet.GetOrdinal("FullName");
                Capacity = resultSet.GetOrdinal("Capacity");
            }
        }
    }
}
