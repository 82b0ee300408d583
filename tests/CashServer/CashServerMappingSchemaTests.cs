using System;
using System.Data.SQLite;
using Brarovo.CashServer.Data.Entities.Common;
using LinqToDB;
using LinqToDB.Data;
using LinqToDB.DataProvider.SQLite;
using LinqToDB.Mapping;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The local databases' mapping (internal, reached through its type): a row linq2db writes is
    /// found by the ADO.NET helpers, which look Guids up as upper-case text.
    /// </summary>
    public class CashServerMappingSchemaTests
    {
        [Fact]
        public void ASyncStateWrittenThroughLinqToDbIsFoundByItsAgent()
        {
            var library = typeof(SyncState).Assembly;
            var schema = (MappingSchema)library.GetType("Brarovo.CashServer.LinqToDB.CashServerMappingSchema", true)
                .GetProperty("Instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            var agentId = Guid.NewGuid();
            using (var connection = new SQLiteConnection("Data Source=:memory:"))
            {
                connection.Open();
                using (var db = new DataConnection(SQLiteTools.GetDataProvider(SQLiteProvider.System), connection, schema))
                {
                    db.CreateTable<SyncState>();
                    db.Insert(new SyncState { AgentId = agentId, DatabaseId = Guid.NewGuid(), MaxRevision = 3, SyncRevision = -1 });
                }

                var read = (SyncState)library.GetType("Brarovo.CashServer.LinqToDB.AdoNetHelpers.SyncStateHelpers", true)
                    .GetMethod("ReadOrDefault", new[] { typeof(System.Data.IDbConnection), typeof(Guid) })
                    .Invoke(null, new object[] { connection, agentId });

                Assert.NotNull(read);
                Assert.Equal(3, read.MaxRevision);
            }
        }
    }
}
