// Stand-in for System.Data.SqlServerCe.SqlCeCommand: SQL text runs on the SQLite connection
// underneath; CommandType.TableDirect opens the table named by CommandText, in the order of the
// index named by IndexName, as a SqlCeResultSet.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeCommand : DbCommand
    {
        private readonly DbCommand inner = SqliteProvider.CreateCommand();
        private CommandType commandType = CommandType.Text;

        public SqlCeCommand()
        {
        }

        public SqlCeCommand(string commandText)
        {
            CommandText = commandText;
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection)
            : this(commandText)
        {
            Connection = connection;
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection, SqlCeTransaction transaction)
            : this(commandText, connection)
        {
            Transaction = transaction;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType
        {
            get => commandType;
            set => commandType = value == CommandType.StoredProcedure
                ? throw new ArgumentException("Stored procedures are not supported.", nameof(value))
                : value;
        }

        /// <summary>The index a table-direct command reads the table in and seeks on.</summary>
        public string IndexName { get; set; }

        public new SqlCeConnection Connection { get; set; }

        public new SqlCeTransaction Transaction { get; set; }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get => Connection;
            set => Connection = (SqlCeConnection)value;
        }

        protected override DbTransaction DbTransaction
        {
            get => Transaction;
            set => Transaction = (SqlCeTransaction)value;
        }

        public new SqlCeParameterCollection Parameters { get; } = new SqlCeParameterCollection();

        protected override DbParameterCollection DbParameterCollection => Parameters;

        public override int ExecuteNonQuery() => Prepared().ExecuteNonQuery();

        public override object ExecuteScalar() => Prepared().ExecuteScalar();

        public new SqlCeDataReader ExecuteReader() => ExecuteReader(CommandBehavior.Default);

        public new SqlCeDataReader ExecuteReader(CommandBehavior behavior) => (SqlCeDataReader)ExecuteDbDataReader(behavior);

        /// <summary>Opens the table named by CommandText as a result set; the command must be table-direct.</summary>
        public SqlCeResultSet ExecuteResultSet(ResultSetOptions options)
        {
            if (CommandType != CommandType.TableDirect)
                throw new InvalidOperationException("A result set needs a table-direct command.");
            return new SqlCeResultSet(this, options);
        }

        public override void Prepare()
        {
            if (CommandType == CommandType.Text)
                Prepared().Prepare();
        }

        public override void Cancel() => inner.Cancel();

        public new SqlCeParameter CreateParameter() => new SqlCeParameter();

        protected override DbParameter CreateDbParameter() => CreateParameter();

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) =>
            CommandType == CommandType.TableDirect
                ? ExecuteResultSet(ResultSetOptions.None)
                : new SqlCeDataReader(Prepared().ExecuteReader(behavior));

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// SQL Server Compact's row limit of a query, SELECT TOP (n) ..., is a LIMIT at its end in SQLite.
        /// </summary>
        private static string ToSqlite(string commandText)
        {
            var top = TopClause.Match(commandText ?? string.Empty);
            var text = top.Success
                ? commandText.Remove(top.Groups[1].Index, top.Groups[1].Length).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[2].Value
                : commandText;
            return text == null ? null : SchemaView.Replace(text, m =>
                string.Equals(m.Groups[1].Value, "tables", StringComparison.OrdinalIgnoreCase) ? SchemaTables : SchemaColumns);
        }

        /// <summary>
        /// SQL Server Compact's schema views, information_schema.tables and .columns, read from
        /// SQLite's catalogue; names compare without case, as in SQL Server Compact.
        /// </summary>
        private static readonly Text.RegularExpressions.Regex SchemaView = new Text.RegularExpressions.Regex(
            @"\binformation_schema\.(tables|columns)\b", Text.RegularExpressions.RegexOptions.IgnoreCase);

        private const string SchemaTables =
            "(SELECT name COLLATE NOCASE AS table_name FROM sqlite_master WHERE type = 'table')";

        private const string SchemaColumns =
            "(SELECT t.name COLLATE NOCASE AS table_name, c.name COLLATE NOCASE AS column_name " +
            "FROM sqlite_master t, pragma_table_info(t.name) c WHERE t.type = 'table')";

        private static readonly Text.RegularExpressions.Regex TopClause = new Text.RegularExpressions.Regex(
            @"^\s*SELECT\s+(TOP\s*\(?\s*(\d+|@\w+)\s*\)?\s)", Text.RegularExpressions.RegexOptions.IgnoreCase);

        /// <summary>The SQLite command, set up from this one.</summary>
        private DbCommand Prepared()
        {
            if (CommandType == CommandType.TableDirect)
                throw new InvalidOperationException("A table-direct command only opens result sets.");
            if (Connection == null)
                throw new InvalidOperationException("The command has no connection.");

            inner.Connection = Connection.Inner;
            inner.Transaction = Transaction?.Inner;
            inner.CommandText = ToSqlite(CommandText);
            inner.CommandTimeout = CommandTimeout;
            inner.Parameters.Clear();
            foreach (var parameter in Parameters.Items)
            {
                var sqliteParameter = inner.CreateParameter();
                // SQL Server Compact names parameters with @; a name given without it means the same one.
                var name = parameter.ParameterName ?? string.Empty;
                sqliteParameter.ParameterName = name.StartsWith("@") ? name : "@" + name;
                sqliteParameter.Direction = parameter.Direction;
                sqliteParameter.Value = parameter.Value ?? DBNull.Value;
                if (parameter.IsTypeSet)
                    sqliteParameter.DbType = parameter.DbType;
                inner.Parameters.Add(sqliteParameter);
            }

            return inner;
        }
    }
}
