/*
 * Saves orders under a lock token, optionally forcing the save.
 */
using Brarovo.CashServer.Services.Data.LockInfo;

namespace Brarovo.CashServer.Services
{
    public interface IOrderSavingStrategy
    {
        void Save(ILockedObjectsToken token, bool forceSave);
    }
}
