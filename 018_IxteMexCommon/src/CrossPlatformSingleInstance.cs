using System;
using System.Threading;

namespace IxteMex.Common
{
    /// <summary>
    /// Keeps a named system-wide mutex so only one process with the same name holds it at a time.
    /// </summary>
    public sealed class CrossPlatformSingleInstance : IDisposable
    {
        private Mutex mutex;

        public bool TryAcquire(string uniqueInstanceName)
        {
            if (uniqueInstanceName == null) throw new ArgumentNullException(nameof(uniqueInstanceName));

            // The Global prefix makes the name visible across sessions on Windows, not just the
            // current one.
            var name = $@"Global\{uniqueInstanceName}";
            bool createdNew;

            mutex = new Mutex(true, name, out createdNew);
            // Another holder exists, so the handle is dropped and Dispose will not try to release
            // a mutex this instance never owned.
            if (!createdNew)
            {
                mutex.Dispose();
                mutex = null;
            }

            return createdNew;
        }

        public static void WaitForPreviousInstance(string uniqueInstanceName)
        {
            if (uniqueInstanceName == null) throw new ArgumentNullException(nameof(uniqueInstanceName));

            var name = $@"Global\{uniqueInstanceName}";

            try
            {
                // Blocks until the previous owner releases or exits, then releases immediately
                // without keeping ownership.
                using (var mutex = new Mutex(false, name))
                {
                    mutex.WaitOne();
                    mutex.ReleaseMutex();
                }
            }
            catch (AbandonedMutexException)
            {
                // An abandoned mutex means the previous process ended without releasing it, which
                // still counts as finished waiting.
                ;
            }
        }

        #region IDisposable members

        public void Dispose()
        {
            if (mutex != null)
            {
                mutex.ReleaseMutex();
                mutex.Dispose();
                mutex = null;
            }
        }
        #endregion
    }
}
