/*
 * Base for host-side wrappers around a V7 device. Each call into the device runs under a single
 * per-instance lock, TransactionOperationLock, so calls from different threads on the same wrapper
 * run one at a time. Derived wrappers reach that lock through SafeExecute, which also turns the
 * API's DeviceNotStartedException into DeviceNotStartedWrapperException. Start, Stop, Setup,
 * RemoveDevice, GetDeviceInfo and ToString take the lock directly and let that exception pass
 * unchanged. Searching and configuring settings throw NotSupportedException.
 */
extern alias IxteMexApiV7;
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMex.Api.Devices;
using IxteMexApiV7::IxteMex.Api.Devices;
using IxteMex.Api.Exceptions;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.V7.Extensions;
using DeviceInfo = Brarovo.CashServer.Services.Data.Device.DeviceInfo;
using DeviceSettings = Brarovo.Data.DeviceSettings;
using DeviceStateCode = Brarovo.CashServer.Services.Data.DeviceStateCode;
using ExternalDeviceSetting = Brarovo.Data.ExternalDeviceSetting;
using ExternalDeviceSettings = Brarovo.Data.ExternalDeviceSettings;

namespace IxteMex.Api.V7.Device
{
    internal abstract partial class DeviceWrapper : IDeviceWrapper
    {
        private readonly IxteMexApiV7::IxteMex.Api.Devices.IDevice device;
        /// <summary>
        /// The id is needed to convert settings here and, in derived classes, to convert device
        /// results back to host form.
        /// </summary>
        protected readonly Guid DeviceId;

        /// <summary>
        /// State is neither read nor written in this class, and it is not guarded by the lock.
        /// </summary>
        public DeviceStateCode State { get; set; }

        protected readonly object TransactionOperationLock = new object();

        protected DeviceWrapper(IxteMexApiV7::IxteMex.Api.Devices.IDevice device, Guid deviceId)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));

            this.device = device;

            DeviceId = deviceId;
        }

        public DeviceInfo GetDeviceInfo()
        {
            lock (TransactionOperationLock)
            {
                return device.GetDeviceInfo().ConvertToBrarovo();
            }
        }

        public void Start()
        {
            lock (TransactionOperationLock)
            {
                device.Start();
            }
        }

        public void Stop()
        {
            lock (TransactionOperationLock)
            {
                device.Stop();
            }
        }

        public void Setup(DeviceSettings settings)
        {
            lock (TransactionOperationLock)
            {
                // Settings conversion takes the device id alongside the settings.
                device.Setup(AgentTasksExtensions.ConvertToApi(settings, DeviceId));
            }
        }

        public void RemoveDevice()
        {
            lock (TransactionOperationLock)
            {
                device.RemoveDevice();
            }
        }

        public Brarovo.Data.AgentPostResult SearchSettings(Brarovo.Data.AgentTask task)
        {
            throw new NotSupportedException();
        }

        public Brarovo.Data.AgentPostResult ConfigureSettings(Brarovo.Data.AgentTask task)
        {
            throw new NotSupportedException();
        }

        public override string ToString()
        {
            lock (TransactionOperationLock)
            {
                return device.DeviceName;
            }
        }

        /// <summary>
        /// Unit.Default from System.Reactive serves as a placeholder return value, so this overload
        /// reuses the generic one below.
        /// </summary>
        protected static void WrapExpectedExceptions(Action action)
        {
            WrapExpectedExceptions(() =>
            {
                action();
                return Unit.Default;
            });
        }

        /// <summary>
        /// Only DeviceNotStartedException is translated, and every other exception propagates as
        /// is. No lock is taken here.
        /// </summary>
        protected static T WrapExpectedExceptions<T>(Func<T> func)
        {
            try
            {
                return func();
            }
            catch (IxteMexApiV7::IxteMex.Api.Exceptions.DeviceNotStartedException ex)
            {
                throw new DeviceNotStartedWrapperException(ex);
            }
        }

        /// <summary>
        /// The lock is inside the wrapped function, so it is already released when the catch in
        /// WrapExpectedExceptions translates the exception.
        /// </summary>
        protected T SafeExecute<T>(Func<T> func)
        {
            return WrapExpectedExceptions(() =>
            {
                lock (TransactionOperationLock)
                {
                    return func();
                }
            });
        }

        protected void SafeExecute(Action action)
        {
            WrapExpectedExceptions(() => {
                lock (TransactionOperationLock) {
                    action();
                };
            });
        }
    }
}
