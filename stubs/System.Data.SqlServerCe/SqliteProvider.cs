// Part of the System.Data.SqlServerCe stand-in: the SQLite provider underneath, Mono's
// Mono.Data.Sqlite, loaded by name so that the stand-in builds without it.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    internal static class SqliteProvider
    {
        private const string FactoryTypeName =
            "Mono.Data.Sqlite.SqliteFactory, Mono.Data.Sqlite, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756";

        private static readonly Lazy<DbProviderFactory> Factory = new Lazy<DbProviderFactory>(() =>
        {
            var type = Type.GetType(FactoryTypeName)
                ?? throw new PlatformNotSupportedException("The local database needs Mono.Data.Sqlite, which Mono ships.");
            return (DbProviderFactory)type.GetField("Instance").GetValue(null);
        });

        public static DbConnection CreateConnection(string dataSource, bool failIfMissing)
        {
            var connection = Factory.Value.CreateConnection();
            var builder = new DbConnectionStringBuilder
            {
                ["Data Source"] = dataSource,
                ["Version"] = 3,
                ["FailIfMissing"] = failIfMissing
            };
            connection.ConnectionString = builder.ConnectionString;
            return connection;
        }

        public static DbCommand CreateCommand() => Factory.Value.CreateCommand();

        /// <summary>Runs one statement on an open connection, inside the transaction when there is one.</summary>
        public static DbCommand Command(DbConnection connection, DbTransaction transaction, string text, params object[] values)
        {
            var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = text;
            for (var i = 0; i < values.Length; i++)
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = "@p" + i;
                parameter.Value = values[i] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }

            return command;
        }

        /// <summary>The data source named by a SQL Server Compact connection string.</summary>
        public static string DataSourceOf(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString ?? string.Empty };
            foreach (var key in new[] { "Data Source", "DataSource" })
            {
                if (builder.TryGetValue(key, out var value))
                    return Convert.ToString(value);
            }

            return string.Empty;
        }
    }
}
