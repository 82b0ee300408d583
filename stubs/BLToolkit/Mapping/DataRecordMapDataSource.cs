// Part of the BLToolkit stand-in: an IMapDataSource over the current row of a data reader.
using System;
using System.Data;

namespace BLToolkit.Mapping
{
    public sealed class DataRecordMapDataSource : IMapDataSource
    {
        private readonly IDataRecord record;

        public DataRecordMapDataSource(IDataRecord record)
        {
            this.record = record ?? throw new ArgumentNullException(nameof(record));
        }

        public int Count => record.FieldCount;

        public string GetName(int index) => record.GetName(index);

        /// <summary>The value, with database nulls as null.</summary>
        public object GetValue(object o, int index)
        {
            var value = ((IDataRecord)o).GetValue(index);
            return value is DBNull ? null : value;
        }

        public Guid GetGuid(object o, int index) => ((IDataRecord)o).GetGuid(index);
    }
}
