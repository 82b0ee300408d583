using Brarovo.CashServer.Sync.LockService;

namespace Brarovo.CashServer.Services.FrontUpdate
{
    /// <summary>
    /// Lets a deferred front update wait for cash session locks held by someone else, instead of
    /// failing.
    /// </summary>
    internal interface ILockDeferrableFrontUpdateService
    {
        /// <summary>
        /// Связывает синхронизацию с <see cref="IDeferredLockHolder"/>,
        /// отложенная синхронизация продолжит выполнение по его разблокировке.
        /// После выполнения синхронизации связь не сохраняется. 
        /// </summary>
        /// <param name="lockHolder">lock'и на открытые кассовые сессии</param>
        /// <returns>True, если lock'и на кассовых сессиях еще не были получены FrontUpdate'ом.
        /// False в противном случае.</returns>
        bool TryAttachLockHolder(IDeferredLockHolder lockHolder);
    }
}
