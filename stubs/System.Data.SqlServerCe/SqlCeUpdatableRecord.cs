// Stand-in for System.Data.SqlServerCe.SqlCeUpdatableRecord: a new row for
// SqlCeResultSet.Insert; every field starts set to its column's default.
namespace System.Data.SqlServerCe
{
    public sealed class SqlCeUpdatableRecord : SqlCeRowBase
    {
        internal SqlCeUpdatableRecord(TableSchema schema)
            : base(schema)
        {
            for (var i = 0; i < schema.Names.Length; i++)
                SetDefault(i);
        }
    }
}
