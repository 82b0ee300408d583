/*
 * Names three cash server databases: entities, events and transactions.
 */
namespace Brarovo.CashServer.Services
{
    public enum CashServerDatabase
    {
        Entities,
        Events,
        Transactions
    }
}
