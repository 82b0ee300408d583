/*
 * Base for lock devices that publish their state as a stream of device statuses, each paired with
 * an optional exception. Subclasses push statuses into DeviceStatusSubject. The base drops
 * consecutive repeats using DeviceStatusComparer, logs each distinct error status, and exposes a
 * simpler stream of an OK flag plus the key number in hex. Disposal completes the stream, and
 * CompleteWithError ends it with an exception unless the object is already disposed.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services.KeyProcessor;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.KeyProcessors
{
    internal abstract class WaiterLockDeviceBase : IWaiterLockDevice
    {
        private static readonly byte[] KeyNotInsertedArray = new byte[6];

        private readonly IDisposable logErrorStatusesSubscription;
        private readonly IObservable<Pair<DeviceStatus, Exception>> distinctDeviceStatusesObservable;

        private bool disposed;

        protected readonly object LockObj = new object(); // локер для всего объекта
        protected readonly ReplaySubject<Pair<DeviceStatus, Exception>> DeviceStatusSubject;
        protected bool CompletedWithError;

        protected WaiterLockDeviceBase()
        {
            // A buffer of one means a subscriber that joins late still receives the most recent
            // status.
            DeviceStatusSubject = new ReplaySubject<Pair<DeviceStatus, Exception>>(1);
            distinctDeviceStatusesObservable =
                DeviceStatusSubject.DistinctUntilChanged(pair => pair.First, DeviceStatusComparer.Instance);
            logErrorStatusesSubscription =
                distinctDeviceStatusesObservable
                    .Where(pair => pair.First.HasError)
                    .Subscribe(LogError);
        }

        protected static Pair<DeviceStatus, Exception> KeyNotInsertedStatus()
        {
            return new Pair<DeviceStatus, Exception>(new DeviceStatus(KeyNotInsertedArray), null);
        }

        #region IWaiterLockDevice implementation

        /// <summary>
        /// Освободить управляемые ресурсы. 
        /// </summary>
        public void Dispose()
        {
            // DisposeManaged must reach the base implementation, which sets disposed. An override
            // that skips it makes Dispose throw BrarovoException.
            if (disposed)
                return;
            DisposeManaged();
            if (!disposed)
                throw new BrarovoException("Internal error: incorrect object disposal");
        }

        public IObservable<Pair<bool, string>> DeviceStatusObservable
        {
            get
            {
                // A status without an error becomes (true, key number in hex), and a status with
                // an error becomes (false, null). The second DistinctUntilChanged then drops
                // consecutive equal pairs.
                return distinctDeviceStatusesObservable
                    .Select(pair =>
                        new Pair<bool, string>(!pair.First.HasError,
                            pair.First.HasError ? null : HexStringHelper.ToHexString(pair.First.KeyNumber)))
                    .DistinctUntilChanged();
            }
        }

        /// <summary>
        /// Начать опрос устройства. Вызывается только один раз - до начала опроса.
        /// </summary>
        public abstract void Start();

        public abstract void Pause();

        #endregion

        #region class: DeviceBase

        protected virtual void DisposeManaged()
        {
            if (disposed)
                return;
            // The logging subscription is released first. Subscribers then receive OnCompleted
            // before the subject is disposed.
            logErrorStatusesSubscription.Dispose();
            DeviceStatusSubject.OnCompleted();
            DeviceStatusSubject.Dispose();
            disposed = true;
        }

        protected virtual void CompleteWithError(Exception ex)
        {
            // The flag is set even after disposal, but the error is sent only to a subject that is
            // still live. Logging and OnError run outside the lock.
            lock (LockObj)
            {
                CompletedWithError = true;
                if (disposed)
                    return;
            }
            Log.InfoFormat("Polling completed with Error: {0}", ex.Message);
            DeviceStatusSubject.OnError(ex);
        }

        #endregion

        private void LogError(Pair<DeviceStatus, Exception> status)
        {
            Log.Error(status.Second == null
                ? status.First.ToString()
                : string.Format("{0}: {1}", status.First, status.Second.Message));
        }

        #region property: Log

        protected log4net.ILog Log
        {
            get { return LogFactory.Instance.GetLogger(GetType()); }
        }

        #endregion
    }
}
