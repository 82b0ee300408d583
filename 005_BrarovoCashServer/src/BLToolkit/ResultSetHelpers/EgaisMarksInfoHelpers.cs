/*
 * Writes EgaisMarkInfo objects into a SQL Server Compact table through an updatable
 * SqlCeResultSet, addressing columns by ordinal instead of by name. EnsureColumnIndices resolves
 * the ordinals once from a record of the table and caches them in a static field, and
 * ColumnIndices hands that cache to Insert and Update. Both write methods depend on
 * EnsureColumnIndices having run first; otherwise their first column access throws. Insert builds
 * a new record and appends it, while Update advances the passed result set by one row and
 * overwrites that row in place.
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
    internal static class EgaisMarksInfoHelpers
    {
        /// <summary>
        /// Table name
        /// </summary>
        public const string TableName = "EgaisMarksInfo";

        /// <summary>
        /// See <see cref="CashServerDbManager.ResultSetHelpers"/>
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                // Throwing InvalidOperationException here means a missing EnsureColumnIndices call
                // shows up as a clear message at the first column access, not as a
                // NullReferenceException inside a Set call.
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for EgaisMarksInfoHelpers haven't been initialized yet.");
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
            // Only the first call builds the container; later calls keep the cached ordinals even
            // if given another record, so every caller must pass records with the same column
            // layout.
            if (columnIndices != null)
            {
                return;
            }
            columnIndices = new ColumnIndicesContainer(resultSet);
        }


        /// <summary>
        /// See <see cref="CashServerDbManager.ResultSetHelpers"/>
        /// </summary>
        public static void Insert(EgaisMarkInfo egaisMarkInfo,
            SqlCeResultSet resultSet)
        {
            if (egaisMarkInfo == null)
            {
                throw new ArgumentNullException("egaisMarkInfo");
            }
            if (resultSet == null)
            {
                throw new ArgumentNullException("resultSet");
            }
            // CreateRecord returns a record shaped after the result set's schema; nothing reaches
            // the table until resultSet.Insert below.
            var record = resultSet.CreateRecord();
            // A null AlcCode is written as the column default through SetDefault rather than
            // passed to SetString; the other string fields have no such branch and are passed as
            // they are.
            if (egaisMarkInfo.AlcCode != null)
            {
                record.SetString(ColumnIndices.AlcCode, egaisMarkInfo.AlcCode);
            }
            else
            {
                record.SetDefault(ColumnIndices.AlcCode);
            }
            record.SetString(ColumnIndices.MarkSigned, egaisMarkInfo.MarkSigned);
            record.SetString(ColumnIndices.FsRarIdOrganization, egaisMarkInfo.FsRarIdOrganization);
            record.SetString(ColumnIndices.BRegId, egaisMarkInfo.BRegId);
            // DateTo and MarkCount are written directly with the typed setters, with no null
            // branch.
            record.SetDateTime(ColumnIndices.DateTo, egaisMarkInfo.DateTo);
            record.SetInt32(ColumnIndices.MarkCount, egaisMarkInfo.MarkCount);

            // Appends the filled record as a new row of the table.
            resultSet.Insert(record);
        }

        /// <summary>
        /// See <see cref="CashServerDbManager.ResultSetHelpers"/>
        /// </summary>
        public static void Update(EgaisMarkInfo egaisMarkInfo, SqlCeResultSet record)
        {
            if (egaisMarkInfo == null)
            {
                throw new ArgumentNullException("egaisMarkInfo");
            }
            if (record == null)
            {
                throw new ArgumentNullException("record");
            }
            // Read moves the cursor to the next row, and the Set calls below write into that row,
            // so the caller must position the result set so that its next row is the one matching
            // egaisMarkInfo.
            record.Read();
            if (egaisMarkInfo.AlcCode != null)
            {
                record.SetString(ColumnIndices.AlcCode, egaisMarkInfo.AlcCode);
            }
            else
            {
                record.SetDefault(ColumnIndices.AlcCode);
            }
            record.SetString(ColumnIndices.MarkSigned, egaisMarkInfo.MarkSigned);
            record.SetString(ColumnIndices.FsRarIdOrganization, egaisMarkInfo.FsRarIdOrganization);
            record.SetString(ColumnIndices.BRegId, egaisMarkInfo.BRegId);
            record.SetDateTime(ColumnIndices.DateTo, egaisMarkInfo.DateTo);
            record.SetInt32(ColumnIndices.MarkCount, egaisMarkInfo.MarkCount);
            // The Set calls above only stage values on the current row; Update saves them to the
            // table.
            record.Update();
        }

        // Данный класс поддерживает итерацию по номерам индексов, но не имена.
        // Так было сделано, чтобы избежать ошибок обращения к не существующему названию столбца.
        internal class ColumnIndicesContainer
        {
            /// <summary>
            /// Each field holds the ordinal of the column of the same name, e.g. 0 for AlcCode if
            /// AlcCode is the table's first column.
            /// </summary>
            public readonly int AlcCode;
            public readonly int MarkSigned;
            public readonly int FsRarIdOrganization;
            public readonly int BRegId;
            public readonly int DateTo;
            public readonly int MarkCount;

            /// <summary>
            /// GetOrdinal throws IndexOutOfRangeException for an unknown column name, so a schema
            /// that lacks one of these six columns fails once, while the container is built,
            /// instead of on every write.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                AlcCode = resultSet.GetOrdinal("AlcCode");
                MarkSigned = resultSet.GetOrdinal("MarkSigned");
                FsRarIdOrganization = resultSet.GetOrdinal("FsRarIdOrganization");
                BRegId = resultSet.GetOrdinal("BRegId");
                DateTo = resultSet.GetOrdinal("DateTo");
                MarkCount = resultSet.GetOrdinal("MarkCount");
            }
        }
    }
}
