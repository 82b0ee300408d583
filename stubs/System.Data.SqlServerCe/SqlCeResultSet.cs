// Stand-in for System.Data.SqlServerCe.SqlCeResultSet: a table opened by a table-direct command,
// read in the order of the command's index, with Seek on that index and, when updatable, Insert,
// Update and Delete of rows. The rows are read once, when first needed, and kept in step with the
// changes made through the result set.
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeResultSet : SqlCeRowBase
    {
        private readonly DbConnection connection;
        private readonly DbTransaction transaction;
        private readonly ResultSetOptions options;
        private List<Row> rows;
        private int position = -1;
        private bool closed;

        internal SqlCeResultSet(SqlCeCommand command, ResultSetOptions options)
            : base(TableSchema.Read(command.Connection.Inner, command.Transaction?.Inner, command.CommandText, command.IndexName))
        {
            connection = command.Connection.Inner;
            transaction = command.Transaction?.Inner;
            this.options = options;
        }

        public override bool HasRows => Rows.Count > 0;

        public override bool IsClosed => closed;

        /// <summary>Moves to the next row in index order; false past the last one.</summary>
        public override bool Read()
        {
            position = Math.Min(position + 1, Rows.Count);
            return Load(position);
        }

        /// <summary>
        /// Places the cursor by the index key (or its first columns), so that the next Read gives
        /// the row chosen by <paramref name="dbSeekOptions"/>. Returns whether there is such a row.
        /// </summary>
        public bool Seek(DbSeekOptions dbSeekOptions, params object[] index)
        {
            if (Schema.KeyOrdinals.Length == 0)
                throw new InvalidOperationException("Seek needs the command's IndexName.");
            if (index == null || index.Length == 0 || index.Length > Schema.KeyOrdinals.Length)
                throw new ArgumentException("The key does not match the index.", nameof(index));

            var lower = Bound(row => CompareKey(row, index) < 0);
            var upper = Bound(row => CompareKey(row, index) <= 0);
            int target;
            bool found;
            switch (dbSeekOptions)
            {
                case DbSeekOptions.FirstEqual: target = lower; found = lower < upper; break;
                case DbSeekOptions.LastEqual: target = upper - 1; found = lower < upper; break;
                case DbSeekOptions.AfterEqual: target = lower; found = target < Rows.Count; break;
                case DbSeekOptions.After: target = upper; found = target < Rows.Count; break;
                case DbSeekOptions.BeforeEqual: target = upper - 1; found = target >= 0; break;
                case DbSeekOptions.Before: target = lower - 1; found = target >= 0; break;
                default: throw new ArgumentOutOfRangeException(nameof(dbSeekOptions));
            }

            position = target - 1;
            Load(-1);
            return found;
        }

        /// <summary>A new row of this table to fill and pass to <see cref="Insert"/>.</summary>
        public SqlCeUpdatableRecord CreateRecord() => new SqlCeUpdatableRecord(Schema);

        /// <summary>Writes a new row; fields left at their default take the column default.</summary>
        public void Insert(SqlCeUpdatableRecord record)
        {
            CheckUpdatable();
            var fields = record.SetFields.Where(field => !field.IsDefault).ToList();
            var sql = fields.Count == 0
                ? "INSERT INTO " + TableSchema.Quote(Schema.Table) + " DEFAULT VALUES"
                : "INSERT INTO " + TableSchema.Quote(Schema.Table) + " (" + string.Join(", ", fields.Select(field => TableSchema.Quote(Schema.Names[field.Ordinal]))) +
                  ") VALUES (" + string.Join(", ", fields.Select((field, i) => "@p" + i)) + ")";
            using (var command = SqliteProvider.Command(connection, transaction, sql, fields.Select(field => field.Value).ToArray()))
                command.ExecuteNonQuery();

            if (rows == null)
                return;
            var inserted = ReadRows("WHERE rowid = last_insert_rowid()").Single();
            var at = Bound(row => Compare(row, inserted) <= 0);
            rows.Insert(at, inserted);
            if (at <= position)
                position++;
        }

        /// <summary>Writes the fields set on the current row.</summary>
        public void Update()
        {
            CheckUpdatable();
            var row = CurrentRow();
            var fields = SetFields.ToList();
            if (fields.Count > 0)
            {
                var values = fields.Where(field => !field.IsDefault).Select(field => field.Value).Concat(new object[] { row.RowId }).ToArray();
                var next = 0;
                var assignments = fields.Select(field => TableSchema.Quote(Schema.Names[field.Ordinal]) + " = " +
                    (field.IsDefault ? Schema.Defaults[field.Ordinal] ?? "NULL" : "@p" + next++)).ToList();
                var sql = "UPDATE " + TableSchema.Quote(Schema.Table) + " SET " + string.Join(", ", assignments) + " WHERE rowid = @p" + next;
                using (var command = SqliteProvider.Command(connection, transaction, sql, values))
                    command.ExecuteNonQuery();
            }

            var updated = ReadRows("WHERE rowid = @p0", row.RowId).Single();
            rows.RemoveAt(position);
            position = Bound(other => Compare(other, updated) <= 0);
            rows.Insert(position, updated);
            Load(position);
        }

        /// <summary>Deletes the current row; the next Read gives the row after it.</summary>
        public void Delete()
        {
            CheckUpdatable();
            var row = CurrentRow();
            using (var command = SqliteProvider.Command(connection, transaction, "DELETE FROM " + TableSchema.Quote(Schema.Table) + " WHERE rowid = @p0", row.RowId))
                command.ExecuteNonQuery();

            rows.RemoveAt(position);
            position--;
            Load(-1);
        }

        public override void Close()
        {
            closed = true;
            rows = null;
            Load(-1);
        }

        private List<Row> Rows => rows ?? (rows = ReadRows(string.Empty).OrderBy(row => row, Comparer<Row>.Create(Compare)).ToList());

        private List<Row> ReadRows(string where, params object[] values)
        {
            if (closed)
                throw new InvalidOperationException("The result set is closed.");

            var sql = "SELECT rowid, " + string.Join(", ", Schema.Names.Select(TableSchema.Quote)) + " FROM " + TableSchema.Quote(Schema.Table) + " " + where;
            var result = new List<Row>();
            using (var command = SqliteProvider.Command(connection, transaction, sql, values))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var rowValues = new object[FieldCount];
                    for (var i = 0; i < rowValues.Length; i++)
                        rowValues[i] = reader.GetValue(i + 1);
                    result.Add(new Row(Convert.ToInt64(reader.GetValue(0)), rowValues));
                }
            }

            return result;
        }

        /// <summary>Makes the row at <paramref name="index"/> current (none when out of range); true when there is one.</summary>
        private bool Load(int index)
        {
            ClearSetFields();
            StoredValues = index >= 0 && rows != null && index < rows.Count ? rows[index].Values : null;
            return StoredValues != null;
        }

        private Row CurrentRow() =>
            StoredValues != null ? rows[position] : throw new InvalidOperationException("No current row. Read must follow Seek.");

        private void CheckUpdatable()
        {
            if ((options & ResultSetOptions.Updatable) == 0)
                throw new InvalidOperationException("The result set is not updatable.");
        }

        /// <summary>The first index whose row does not satisfy <paramref name="before"/>, in the sorted rows.</summary>
        private int Bound(Func<Row, bool> before)
        {
            int low = 0, high = Rows.Count;
            while (low < high)
            {
                var middle = low + (high - low) / 2;
                if (before(rows[middle]))
                    low = middle + 1;
                else
                    high = middle;
            }

            return low;
        }

        private int CompareKey(Row row, object[] key)
        {
            for (var i = 0; i < key.Length; i++)
            {
                var result = Values.Compare(row.Values[Schema.KeyOrdinals[i]], key[i]);
                if (result != 0)
                    return result;
            }

            return 0;
        }

        private int Compare(Row x, Row y)
        {
            var result = CompareKey(x, Schema.KeyOrdinals.Select(ordinal => y.Values[ordinal]).ToArray());
            return result != 0 ? result : x.RowId.CompareTo(y.RowId);
        }

        private sealed class Row
        {
            public Row(long rowId, object[] values)
            {
                RowId = rowId;
                Values = values;
            }

            public long RowId { get; }

            public object[] Values { get; }
        }
    }
}
