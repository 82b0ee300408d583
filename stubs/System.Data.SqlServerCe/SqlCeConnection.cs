// Stand-in for System.Data.SqlServerCe.SqlCeConnection: a connection to a local database file,
// here an SQLite file. As with SQL Server Compact, the file must exist (SqlCeEngine.CreateDatabase
// makes it), and a file that is not a database fails with SqlCeInvalidDatabaseFormatException.
using System.Data.Common;
using System.IO;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : DbConnection
    {
        private DbConnection inner;

        public SqlCeConnection()
        {
        }

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString { get; set; }

        public override string Database => string.Empty;

        public override string DataSource => SqliteProvider.DataSourceOf(ConnectionString);

        public override string ServerVersion => inner?.ServerVersion ?? string.Empty;

        public override ConnectionState State => inner?.State ?? ConnectionState.Closed;

        /// <summary>The open SQLite connection underneath.</summary>
        internal DbConnection Inner =>
            State == ConnectionState.Open ? inner : throw new InvalidOperationException("The connection is not open.");

        public override void Open()
        {
            if (State == ConnectionState.Open)
                throw new InvalidOperationException("The connection is already open.");

            var path = DataSource;
            if (!File.Exists(path))
                throw new SqlCeException("The database file cannot be found. Check the path to the database. [ Data Source = " + path + " ]");

            inner = SqliteProvider.CreateConnection(path, failIfMissing: true);
            try
            {
                inner.Open();
                using (var check = SqliteProvider.Command(inner, null, "SELECT count(*) FROM sqlite_master"))
                    check.ExecuteScalar();
            }
            catch (DbException e)
            {
                inner.Dispose();
                inner = null;
                throw new SqlCeInvalidDatabaseFormatException("The database file is not in a format this engine can open. [ Data Source = " + path + " ]", e);
            }
        }

        public override void Close()
        {
            inner?.Dispose();
            inner = null;
        }

        public override void ChangeDatabase(string databaseName) =>
            throw new NotSupportedException("A local database file holds one database.");

        public new SqlCeTransaction BeginTransaction() => BeginTransaction(IsolationLevel.ReadCommitted);

        public new SqlCeTransaction BeginTransaction(IsolationLevel isolationLevel) =>
            (SqlCeTransaction)BeginDbTransaction(isolationLevel);

        public new SqlCeCommand CreateCommand() => new SqlCeCommand { Connection = this };

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // SQLite knows only serializable and read-committed transactions.
            var sqliteLevel = isolationLevel == IsolationLevel.ReadCommitted || isolationLevel == IsolationLevel.ReadUncommitted
                ? IsolationLevel.ReadCommitted
                : IsolationLevel.Serializable;
            return new SqlCeTransaction(this, Inner.BeginTransaction(sqliteLevel), isolationLevel);
        }

        protected override DbCommand CreateDbCommand() => CreateCommand();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }
    }
}
