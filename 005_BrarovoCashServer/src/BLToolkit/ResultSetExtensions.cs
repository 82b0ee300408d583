/*
 * Wraps SqlCeResultSet insert and update calls so that a failure logs the target table and every
 * field of the row before the original exception is rethrown. Fields left at their default value
 * are shown as "<default>", and null fields as "<null>".
 */
using System;
using System.Data.SqlServerCe;
using System.Linq;
using log4net;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.BLToolkit
{
    internal static class ResultSetExtensions
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(ResultSetExtensions));

        public static void InsertChecked(this SqlCeResultSet resultSet, SqlCeUpdatableRecord record)
        {
            if (resultSet == null)
                throw new ArgumentNullException(nameof(resultSet));
            if (record == null)
                throw new ArgumentNullException(nameof(record));
            try
            {
                resultSet.Insert(record);
            }
            catch (Exception e)
            {
                DumpRecordValues(resultSet, record, e, "inserting");
                // A bare throw keeps the original stack trace after the dump is logged.
                throw;
            }
        }

        public static void UpdateChecked(this SqlCeResultSet resultSet)
        {
            if (resultSet == null)
                throw new ArgumentNullException(nameof(resultSet));

            try
            {
                resultSet.Update();
            }
            catch (Exception e)
            {
                DumpRecordValues(resultSet, resultSet, e, "updating");
                throw;
            }
        }

        private static void DumpRecordValues(SqlCeResultSet resultSet, System.Data.IDataRecord record, Exception e, string operation)
        {
            // The table name comes from the first schema row's BaseTableName, and is null if
            // GetSchemaTable returns null.
            var tableName = resultSet.GetSchemaTable()?.Rows[0]["BaseTableName"];
            var fieldDefaultFlags = new Maybe<object>[record.FieldCount];
            for (var i = 0; i < record.FieldCount; i++)
            {
                // When inserting, the default flag comes from the pending record; when updating,
                // it comes from the result set's current row.
                var isDefaultValue = record is SqlCeUpdatableRecord sqlCeRecord
                    ? sqlCeRecord.IsSetAsDefault(i)
                    : resultSet.IsSetAsDefault(i);
                // Default fields become an empty Maybe, so the join below prints its "<default>"
                // fallback instead of the value.
                fieldDefaultFlags[i] = isDefaultValue ? Maybe<object>.Empty : new Maybe<object>(record.GetValue(i));
            }

            var dumpText = new System.Text.StringBuilder()
                .AppendLine($"Exception on {operation} a row into table '{tableName}'")
                .AppendLine(e.Message)
                .AppendLine("Row data:")
                .AppendJoin(Environment.NewLine, fieldDefaultFlags.Select((data, index) => $"{record.GetName(index)} = {data.GetValueOrDefault("<default>") ?? "<null>"}"));

            Log.Error(dumpText);
        }
    }
}
