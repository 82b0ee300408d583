// Part of the System.Data.SqlServerCe stand-in: what SqlCeResultSet and SqlCeUpdatableRecord
// share: one row of a table's columns, whose fields can be set to a value or to the column's
// default before the row is written.
using System.Collections.Generic;

namespace System.Data.SqlServerCe
{
    public abstract class SqlCeRowBase : SqlCeDataReader
    {
        private static readonly object DefaultValue = new object();

        private readonly Dictionary<int, object> setValues = new Dictionary<int, object>();

        private protected SqlCeRowBase(TableSchema schema)
        {
            Schema = schema;
        }

        private protected TableSchema Schema { get; }

        /// <summary>The stored values of the row; null when there is no row.</summary>
        private protected object[] StoredValues { get; set; }

        /// <summary>The fields set since the row was read: the value each is set to, or that it takes its default.</summary>
        internal IEnumerable<(int Ordinal, object Value, bool IsDefault)> SetFields
        {
            get
            {
                foreach (var entry in setValues)
                    yield return (entry.Key, entry.Value == DefaultValue ? null : entry.Value, entry.Value == DefaultValue);
            }
        }

        public override int FieldCount => Schema.Names.Length;

        public override bool HasRows => StoredValues != null;

        public override bool IsClosed => false;

        public override int RecordsAffected => -1;

        public override bool Read() => false;

        public override bool NextResult() => false;

        public override void Close()
        {
        }

        public override string GetName(int ordinal) => Schema.Names[ordinal];

        public override int GetOrdinal(string name)
        {
            var ordinal = Array.FindIndex(Schema.Names, column => string.Equals(column, name, StringComparison.OrdinalIgnoreCase));
            return ordinal >= 0 ? ordinal : throw new IndexOutOfRangeException(name);
        }

        public override string GetDataTypeName(int ordinal) => Schema.Types[ordinal];

        public override Type GetFieldType(int ordinal) => Schema.FieldType(ordinal);

        /// <summary>The value a field is set to, else the stored one.</summary>
        public override object GetValue(int ordinal)
        {
            if (setValues.TryGetValue(ordinal, out var value))
                return value == DefaultValue ? DBNull.Value : value ?? DBNull.Value;
            if (StoredValues == null)
                throw new InvalidOperationException("No data exists for the row.");
            return StoredValues[ordinal];
        }

        public override DataTable GetSchemaTable()
        {
            var table = new DataTable("SchemaTable");
            table.Columns.Add("ColumnName", typeof(string));
            table.Columns.Add("ColumnOrdinal", typeof(int));
            table.Columns.Add("DataType", typeof(Type));
            table.Columns.Add("BaseTableName", typeof(string));
            table.Columns.Add("BaseColumnName", typeof(string));
            table.Columns.Add("IsKey", typeof(bool));
            for (var i = 0; i < FieldCount; i++)
                table.Rows.Add(Schema.Names[i], i, Schema.FieldType(i), Schema.Table, Schema.Names[i], Array.IndexOf(Schema.KeyOrdinals, i) >= 0);
            return table;
        }

        /// <summary>True when the field is set to take the column's default.</summary>
        public bool IsSetAsDefault(int ordinal) => setValues.TryGetValue(ordinal, out var value) && value == DefaultValue;

        public void SetDefault(int ordinal) => Set(ordinal, DefaultValue);

        public void SetValue(int ordinal, object value) => Set(ordinal, value is DBNull ? null : value);

        public void SetString(int ordinal, string value) => Set(ordinal, value);

        public void SetGuid(int ordinal, Guid value) => Set(ordinal, value);

        public void SetBoolean(int ordinal, bool value) => Set(ordinal, value);

        public void SetInt32(int ordinal, int value) => Set(ordinal, value);

        public void SetInt64(int ordinal, long value) => Set(ordinal, value);

        public void SetDecimal(int ordinal, decimal value) => Set(ordinal, value);

        public void SetDateTime(int ordinal, DateTime value) => Set(ordinal, value);

        private protected void ClearSetFields() => setValues.Clear();

        private void Set(int ordinal, object value)
        {
            if (ordinal < 0 || ordinal >= FieldCount)
                throw new IndexOutOfRangeException(ordinal.ToString());
            setValues[ordinal] = value;
        }
    }
}
