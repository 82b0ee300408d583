// Stand-in for System.Data.SqlServerCe.SqlCeParameter: a command parameter, with its SQL Server
// type. Its value goes to the SQLite command underneath when the command runs.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeParameter : DbParameter
    {
        private SqlDbType sqlDbType = SqlDbType.NVarChar;
        private DbType dbType = DbType.String;

        public SqlCeParameter()
        {
        }

        public SqlCeParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        /// <summary>Whether a type was given; otherwise SQLite takes the value's own type.</summary>
        internal bool IsTypeSet { get; private set; }

        public SqlDbType SqlDbType
        {
            get => sqlDbType;
            set
            {
                sqlDbType = value;
                dbType = DbTypeOf(value);
                IsTypeSet = true;
            }
        }

        public override DbType DbType
        {
            get => dbType;
            set
            {
                dbType = value;
                IsTypeSet = true;
            }
        }

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        public override bool IsNullable { get; set; }

        public override string ParameterName { get; set; }

        public override int Size { get; set; }

        public override string SourceColumn { get; set; }

        public override bool SourceColumnNullMapping { get; set; }

        public override object Value { get; set; }

        public override void ResetDbType()
        {
            sqlDbType = SqlDbType.NVarChar;
            dbType = DbType.String;
            IsTypeSet = false;
        }

        private static DbType DbTypeOf(SqlDbType type)
        {
            switch (type)
            {
                case SqlDbType.UniqueIdentifier: return DbType.Guid;
                case SqlDbType.Bit: return DbType.Boolean;
                case SqlDbType.TinyInt: return DbType.Byte;
                case SqlDbType.SmallInt: return DbType.Int16;
                case SqlDbType.Int: return DbType.Int32;
                case SqlDbType.BigInt: return DbType.Int64;
                case SqlDbType.Real: return DbType.Single;
                case SqlDbType.Float: return DbType.Double;
                case SqlDbType.Decimal:
                case SqlDbType.Money:
                case SqlDbType.SmallMoney: return DbType.Decimal;
                case SqlDbType.DateTime:
                case SqlDbType.SmallDateTime: return DbType.DateTime;
                case SqlDbType.Binary:
                case SqlDbType.VarBinary:
                case SqlDbType.Image:
                case SqlDbType.Timestamp: return DbType.Binary;
                default: return DbType.String;
            }
        }
    }
}
