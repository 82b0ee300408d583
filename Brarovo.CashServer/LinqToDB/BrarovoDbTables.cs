using LinqToDB;

namespace Brarovo.CashServer.LinqToDB
{
    /// <summary>
    /// Names shared by the mappings of the cash server's database tables.
    /// </summary>
    public static class BrarovoDbTables
    {
        /// <summary>Mapping configuration of the SQLite store; the name linq2db gives its SQLite provider.</summary>
        public const string SQLITE_CONFIGURATION_NAME = ProviderName.SQLite;
    }
}
