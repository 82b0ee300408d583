// Stand-in for System.Data.SqlServerCe.SqlCeInvalidDatabaseFormatException: the file is not a
// database this engine can open.
namespace System.Data.SqlServerCe
{
    [Serializable]
    public class SqlCeInvalidDatabaseFormatException : SqlCeException
    {
        public SqlCeInvalidDatabaseFormatException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
