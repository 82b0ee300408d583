using System.Data.SQLite;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Search;
using Brarovo.CashServer.LinqToDB.SQLite;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The search index's tables (SearchService through the LinqToDB SQLiteDbManager): the LinqToDB
    /// entities' markers make the columns, the version row's key from its SQLite marker, the row id
    /// left to SQLite, an unindexed column of a full-text table kept out of its index.
    /// </summary>
    public class SearchIndexTablesTests
    {
        [Fact]
        public void LinqToDBEntitiesGetTheirTables()
        {
            using (var connection = new SQLiteConnection("Data Source=:memory:; Version=3;"))
            {
                connection.Open();
                using (var db = new SQLiteDbManager(connection))
                {
                    db.CreateTable<Brarovo.CashServer.Data.DBVersion>();
                    db.CreateTable<SearchCustomer>(true);
                }
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "select sql from sqlite_master where name in ('DBVersion', 'Customers') order by name";
                    using (var reader = command.ExecuteReader())
                    {
                        Assert.True(reader.Read());
                        var customers = reader.GetString(0);
                        Assert.Contains("using fts5", customers);
                        Assert.Contains("\"Id\" unindexed", customers);
                        Assert.DoesNotContain("RowId", customers);
                        Assert.True(reader.Read());
                        Assert.Contains("primary key", reader.GetString(0));
                    }
                }
            }
        }
    }
}
