/*
 * Kinds of entity change: creation, update or removal.
 */
namespace Brarovo.CashServer.Services
{
    public enum EntityEventType
    {
        Created,
        Updated,
        Removed
    }
}
