/*
 * Keeps one running instance per name: on Windows by owning a named mutex in the machine-wide
 * Global namespace, elsewhere by holding a lock on a file in the temp folder. TryAcquire takes the
 * hold and keeps it in this object until Dispose releases it. WaitForPreviousInstance blocks until
 * whoever holds the name lets go, then lets go itself at once, so a restarting process can wait
 * for the old one and then call TryAcquire.
 */
using System;
using System.IO;
using System.Threading;

namespace IxteMex.Common
{
    public sealed class CrossPlatformSingleInstance : IDisposable
    {
        private Mutex mutex;
        private FileStream lockFile;

        public bool TryAcquire(string uniqueInstanceName)
        {
            if (uniqueInstanceName == null) throw new ArgumentNullException(nameof(uniqueInstanceName));
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return (lockFile = TryLockFile(uniqueInstanceName)) != null;

            var name = $@"Global\{uniqueInstanceName}";
            bool createdNew;

            // With initiallyOwned true the calling thread gets ownership only when the mutex is
            // newly created; otherwise it owns nothing, which is why the mutex is disposed below
            // without ReleaseMutex.
            mutex = new Mutex(true, name, out createdNew);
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
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                FileStream previous;
                // Polls every 100 ms; the lock taken once the previous holder is gone is dropped
                // straight away, so the name stays free for TryAcquire.
                while ((previous = TryLockFile(uniqueInstanceName)) == null)
                    Thread.Sleep(100);
                previous.Dispose();
                return;
            }

            var name = $@"Global\{uniqueInstanceName}";

            try
            {
                using (var mutex = new Mutex(false, name))
                {
                    try
                    {
                        mutex.WaitOne();
                    }
                    catch (AbandonedMutexException)
                    {
                        // Ownership is still granted when the previous holder abandoned the mutex.
                    }
                    mutex.ReleaseMutex();
                }
            }
            catch (AbandonedMutexException)
            {
                ;
            }
        }

        /// <summary>
        /// Off Windows (Mono keeps a named mutex inside its process) the hold is a lock on a file named
        /// after it in the temp folder, which the system drops when the process ends however it ends.
        /// </summary>
        private static FileStream TryLockFile(string uniqueInstanceName)
        {
            var file = new FileStream(Path.Combine(Path.GetTempPath(), uniqueInstanceName + ".lock"),
                FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            try
            {
                file.Lock(0, 1);
                return file;
            }
            catch (IOException)
            {
                file.Dispose();
                return null;
            }
        }

        #region IDisposable members

        public void Dispose()
        {
            lockFile?.Dispose();
            lockFile = null;
            if (mutex != null)
            {
                // ReleaseMutex has to run on the thread that called TryAcquire, since only the
                // owning thread may release a mutex.
                mutex.ReleaseMutex();
                mutex.Dispose();
                mutex = null;
            }
        }
        #endregion
    }
}
