namespace Brarovo.CashServer.Sync.LockService
{
    /// <summary>
    /// A lock holder whose release can wait for work attached to it: after it is disposed, its
    /// locks are released when the last attached user detaches.
    /// </summary>
    public interface IDeferredLockHolder
    {
        /// <summary>Attaches one more user; the release waits for it.</summary>
        void MarkAttached();

        /// <summary>Detaches a user; the last detach after disposal releases the locks.</summary>
        void MarkDetached();
    }
}
