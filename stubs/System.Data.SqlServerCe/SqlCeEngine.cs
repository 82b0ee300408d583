// Stand-in for System.Data.SqlServerCe.SqlCeEngine: creates, checks, repairs and upgrades the
// database file of a connection string (an SQLite file here).
using System.Collections.Generic;
using System.IO;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeEngine : IDisposable
    {
        public SqlCeEngine(string connectionString)
        {
            LocalConnectionString = connectionString;
        }

        public string LocalConnectionString { get; set; }

        private string DataSource => SqliteProvider.DataSourceOf(LocalConnectionString);

        /// <summary>Creates an empty database file; fails when the file is already there.</summary>
        public void CreateDatabase()
        {
            if (File.Exists(DataSource))
                throw new SqlCeException("The database file already exists. [ Data Source = " + DataSource + " ]");

            using (var connection = SqliteProvider.CreateConnection(DataSource, failIfMissing: false))
            {
                connection.Open();
                using (var command = SqliteProvider.Command(connection, null, "PRAGMA user_version = 0"))
                    command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Checks the database's integrity. When it is damaged, the findings are written to a file
        /// beside it with the .log extension.
        /// </summary>
        public bool Verify(VerifyOption option)
        {
            var findings = new List<string>();
            using (var connection = Open())
            using (var command = SqliteProvider.Command(connection, null, option == VerifyOption.Enhanced ? "PRAGMA integrity_check" : "PRAGMA quick_check"))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                    findings.Add(Convert.ToString(reader.GetValue(0)));
            }

            var intact = findings.Count == 1 && findings[0] == "ok";
            if (!intact)
                File.WriteAllLines(Path.ChangeExtension(DataSource, "log"), findings);
            return intact;
        }

        /// <summary>Rebuilds the indexes and the file, which drops what cannot be read back.</summary>
        public void Repair(string connectionString, RepairOption options)
        {
            using (var connection = Open())
            using (var command = SqliteProvider.Command(connection, null, "REINDEX; VACUUM"))
                command.ExecuteNonQuery();
        }

        /// <summary>
        /// Brings the file to the current format. SQLite files have one format, so this only checks
        /// that the file opens as a database.
        /// </summary>
        public void Upgrade()
        {
            using (var connection = new SqlCeConnection(LocalConnectionString))
                connection.Open();
        }

        public void Dispose()
        {
        }

        private System.Data.Common.DbConnection Open()
        {
            var connection = SqliteProvider.CreateConnection(DataSource, failIfMissing: true);
            connection.Open();
            return connection;
        }
    }
}
