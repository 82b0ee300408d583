using System;

namespace IxteMex.Common
{
    /// <summary>
    /// The process-wide single-instance check: the first caller of <see cref="IsFirstInstance"/> for a
    /// name holds its system-wide mutex until <see cref="CloseSingleInstanceMutex"/>.
    /// </summary>
    public static class SingleInstance
    {
        private static readonly object sync = new object();
        private static CrossPlatformSingleInstance instance;

        /// <summary>
        /// True when no other process holds the name; the mutex is then held by this process.
        /// A second call after success stays true.
        /// </summary>
        public static bool IsFirstInstance(string uniqueInstanceName)
        {
            lock (sync)
            {
                if (instance != null)
                    return true;
                var candidate = new CrossPlatformSingleInstance();
                if (!candidate.TryAcquire(uniqueInstanceName))
                    return false;
                instance = candidate;
                return true;
            }
        }

        /// <summary>Blocks until a previous process holding the name has released it or ended.</summary>
        public static void Wait(string uniqueInstanceName)
        {
            CrossPlatformSingleInstance.WaitForPreviousInstance(uniqueInstanceName);
        }

        /// <summary>Releases the mutex taken by <see cref="IsFirstInstance"/>; nothing when none is held.</summary>
        public static void CloseSingleInstanceMutex()
        {
            lock (sync)
            {
                instance?.Dispose();
                instance = null;
            }
        }
    }
}
