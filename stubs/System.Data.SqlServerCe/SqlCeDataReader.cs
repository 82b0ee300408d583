// Stand-in for System.Data.SqlServerCe.SqlCeDataReader: reads the rows of a query. Typed getters
// convert what SQLite stores (text, integers, blobs) to the type asked for.
using System.Collections;
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public class SqlCeDataReader : DbDataReader
    {
        private readonly DbDataReader inner;

        internal SqlCeDataReader(DbDataReader inner)
        {
            this.inner = inner;
        }

        /// <summary>For <see cref="SqlCeResultSet"/>, which overrides every row member.</summary>
        private protected SqlCeDataReader()
        {
        }

        public override int FieldCount => inner.FieldCount;

        public override bool HasRows => inner.HasRows;

        public override bool IsClosed => inner.IsClosed;

        public override int RecordsAffected => inner.RecordsAffected;

        public override int Depth => 0;

        public override object this[int ordinal] => GetValue(ordinal);

        public override object this[string name] => GetValue(GetOrdinal(name));

        public override bool Read() => inner.Read();

        public override bool NextResult() => inner.NextResult();

        public override string GetName(int ordinal) => inner.GetName(ordinal);

        public override int GetOrdinal(string name) => inner.GetOrdinal(name);

        public override string GetDataTypeName(int ordinal) => inner.GetDataTypeName(ordinal);

        public override Type GetFieldType(int ordinal) => inner.GetFieldType(ordinal);

        public override object GetValue(int ordinal) => inner.GetValue(ordinal);

        public override DataTable GetSchemaTable() => inner.GetSchemaTable();

        public override void Close() => inner.Close();

        public override int GetValues(object[] values)
        {
            var count = Math.Min(values.Length, FieldCount);
            for (var i = 0; i < count; i++)
                values[i] = GetValue(i);
            return count;
        }

        public override bool IsDBNull(int ordinal) => GetValue(ordinal) is DBNull || GetValue(ordinal) == null;

        public override bool GetBoolean(int ordinal) => Values.ToBoolean(GetValue(ordinal));

        public override byte GetByte(int ordinal) => Values.To<byte>(GetValue(ordinal));

        public override char GetChar(int ordinal) => Values.To<char>(GetValue(ordinal));

        public override short GetInt16(int ordinal) => Values.To<short>(GetValue(ordinal));

        public override int GetInt32(int ordinal) => Values.To<int>(GetValue(ordinal));

        public override long GetInt64(int ordinal) => Values.To<long>(GetValue(ordinal));

        public override float GetFloat(int ordinal) => Values.To<float>(GetValue(ordinal));

        public override double GetDouble(int ordinal) => Values.To<double>(GetValue(ordinal));

        public override decimal GetDecimal(int ordinal) => Values.To<decimal>(GetValue(ordinal));

        public override string GetString(int ordinal) => Values.To<string>(GetValue(ordinal));

        public override DateTime GetDateTime(int ordinal) => Values.ToDateTime(GetValue(ordinal));

        public override Guid GetGuid(int ordinal) => Values.ToGuid(GetValue(ordinal));

        public System.Data.SqlTypes.SqlDecimal GetSqlDecimal(int ordinal) =>
            IsDBNull(ordinal) ? System.Data.SqlTypes.SqlDecimal.Null : new System.Data.SqlTypes.SqlDecimal(GetDecimal(ordinal));

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) =>
            CopyOut((byte[])GetValue(ordinal), dataOffset, buffer, bufferOffset, length);

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) =>
            CopyOut(GetString(ordinal).ToCharArray(), dataOffset, buffer, bufferOffset, length);

        public override IEnumerator GetEnumerator() => new DbEnumerator(this);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }

        private static long CopyOut<T>(T[] source, long dataOffset, T[] buffer, int bufferOffset, int length)
        {
            if (buffer == null)
                return source.Length;
            var count = (int)Math.Max(0, Math.Min(length, source.Length - dataOffset));
            Array.Copy(source, dataOffset, buffer, bufferOffset, count);
            return count;
        }
    }
}
