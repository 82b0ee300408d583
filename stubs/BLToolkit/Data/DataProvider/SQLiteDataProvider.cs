// Stand-in for BLToolkit.Data.DataProvider.SQLiteDataProvider: SQLite.
namespace BLToolkit.Data.DataProvider
{
    public sealed class SQLiteDataProvider : DataProviderBase
    {
        public override string Name => "SQLite";
    }
}
