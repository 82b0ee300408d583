using System;
using System.Data.SQLite;
using System.IO;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// A local database counts as up to date only when its DBVersion row is the current version;
    /// a database without the table, or with another version, is rebuilt by the caller.
    /// </summary>
    public class LocalDatabaseVersionTests
    {
        static LocalDatabaseVersionTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        [Fact]
        public void OnlyTheCurrentVersionRowIsUpToDate()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            try
            {
                Assert.False(TransactionsStorage.IsDbUpdated(file));
                WriteVersion(file, DBVersion.CurrentVersion);
                Assert.True(TransactionsStorage.IsDbUpdated(file));
                WriteVersion(file, Guid.NewGuid());
                Assert.False(TransactionsStorage.IsDbUpdated(file));
            }
            finally
            {
                SQLiteConnection.ClearAllPools();
                File.Delete(file);
            }
        }

        private static void WriteVersion(string file, Guid version)
        {
            using (var connection = new SQLiteConnection($"Data Source={file}; Version=3;"))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = "CREATE TABLE IF NOT EXISTS DBVersion (Id TEXT); DELETE FROM DBVersion; INSERT INTO DBVersion (Id) VALUES (@id)";
                command.Parameters.AddWithValue("@id", version.ToString());
                command.ExecuteNonQuery();
            }
        }
    }
}
