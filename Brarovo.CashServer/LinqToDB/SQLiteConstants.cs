/*
 * CreateFormat string that adds COLLATE NOCASE to a SQLite column definition.
 */
namespace Brarovo.CashServer.LinqToDB
{
    public class SQLiteConstants
    {
        public const string CollateNocase = "{0} {1} {2} {3} COLLATE NOCASE";
    }
}
