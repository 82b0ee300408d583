// Stand-in for BLToolkit.Data.DataProvider.SqlCeDataProvider: SQL Server Compact.
namespace BLToolkit.Data.DataProvider
{
    public sealed class SqlCeDataProvider : DataProviderBase
    {
        public override string Name => "SqlCe";
    }
}
