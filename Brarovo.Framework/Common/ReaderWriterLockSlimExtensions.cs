using System;
using System.Threading;

namespace Brarovo.Framework.Common
{
    /// <summary>Takes a lock of a <see cref="ReaderWriterLockSlim"/> for a <c>using</c> block.</summary>
    public static class ReaderWriterLockSlimExtensions
    {
        public static ReadLock GetReadLock(this ReaderWriterLockSlim lockSlim) => new ReadLock(lockSlim);

        public static WriteLock GetWriteLock(this ReaderWriterLockSlim lockSlim) => new WriteLock(lockSlim);

        public static UpgradeableReadLock GetUpgradeableReadLock(this ReaderWriterLockSlim lockSlim) => new UpgradeableReadLock(lockSlim);

        /// <summary>A held read lock, let go on the first dispose.</summary>
        public sealed class ReadLock : IDisposable
        {
            private ReaderWriterLockSlim lockSlim;

            internal ReadLock(ReaderWriterLockSlim lockSlim)
            {
                lockSlim.EnterReadLock();
                this.lockSlim = lockSlim;
            }

            public void Dispose() => Interlocked.Exchange(ref lockSlim, null)?.ExitReadLock();
        }

        /// <summary>A held write lock, let go on the first dispose.</summary>
        public sealed class WriteLock : IDisposable
        {
            private ReaderWriterLockSlim lockSlim;

            internal WriteLock(ReaderWriterLockSlim lockSlim)
            {
                lockSlim.EnterWriteLock();
                this.lockSlim = lockSlim;
            }

            public void Dispose() => Interlocked.Exchange(ref lockSlim, null)?.ExitWriteLock();
        }

        /// <summary>A held upgradeable read lock, let go on the first dispose.</summary>
        public sealed class UpgradeableReadLock : IDisposable
        {
            private ReaderWriterLockSlim lockSlim;

            internal UpgradeableReadLock(ReaderWriterLockSlim lockSlim)
            {
                lockSlim.EnterUpgradeableReadLock();
                this.lockSlim = lockSlim;
            }

            public void Dispose() => Interlocked.Exchange(ref lockSlim, null)?.ExitUpgradeableReadLock();
        }
    }
}
