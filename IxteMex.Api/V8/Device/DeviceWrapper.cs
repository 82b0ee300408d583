/*
 * Base wrapper around a V8 plugin device that serializes every call into the device with one lock
 * object per wrapper instance. Lifecycle calls and ToString take the lock directly. Subclasses run
 * device operations through SafeExecute, which takes the same lock and also converts the API's
 * DeviceNotStartedException into the host's wrapper exception. State is a plain property and is
 * not guarded by the lock.
 */
extern alias IxteMexApiV8;
using System;
using System.Reactive;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.Data;
using IxteMex.Api.Devices;
using IxteMexApiV8::IxteMex.Api.Devices;
using IxteMex.Api.Exceptions;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.V8.Extensions;

namespace IxteMex.Api.V8.Device
{
    internal abstract partial class DeviceWrapper : IDeviceWrapper
    {
        /// <summary>
        /// DeviceId is passed into settings conversion in Setup and to subclasses for result
        /// conversion.
        /// </summary>
        protected readonly Guid DeviceId;
        protected readonly string FactoryCode;
        private readonly IxteMexApiV8::IxteMex.Api.Devices.IDevice device;

        protected DeviceWrapper(IxteMexApiV8::IxteMex.Api.Devices.IDevice device, Guid deviceId, string factoryCode)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));
            this.device = device;
            DeviceId = deviceId;
            FactoryCode = factoryCode;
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

        public void Setup(Brarovo.Data.DeviceSettings settings)
        {
            lock (TransactionOperationLock)
            {
                // The wrapper's own DeviceId is supplied to the settings conversion.
                device.Setup(settings.ConvertToApi(DeviceId));
            }
        }

        public void RemoveDevice()
        {
            lock (TransactionOperationLock)
            {
                device.RemoveDevice();
            }
        }

        public AgentPostResult SearchSettings(AgentTask task)
        {
            throw new NotImplementedException();
        }
        public AgentPostResult ConfigureSettings(AgentTask task)
        {
            throw new NotImplementedException();
        }

        public DeviceStateCode State { get; set; }

        /// <summary>
        /// One lock per wrapper instance, shared by the base methods and by subclass SafeExecute
        /// calls. As a field initializer it exists before the constructor body runs.
        /// </summary>
        protected readonly object TransactionOperationLock = new object();

        public override string ToString()
        {
            lock (TransactionOperationLock)
            {
                // Even reading the device name waits for any device operation in progress on this
                // wrapper.
                return device.DeviceName;
            }
        }

        /// <summary>
        /// Adapts an action to a Func returning Unit, so both overloads share one catch path.
        /// </summary>
        private static void WrapExpectedExceptions(Action action)
        {
            WrapExpectedExceptions(() =>
            {
                action();
                return Unit.Default;
            });
        }

        /// <summary>
        /// Only the API's DeviceNotStartedException is converted, by passing it to
        /// DeviceNotStartedWrapperException's constructor; every other exception propagates
        /// unchanged.
        /// </summary>
        private static T WrapExpectedExceptions<T>(Func<T> func)
        {
            try
            {
                return func();
            }
            catch (IxteMexApiV8::IxteMex.Api.Exceptions.DeviceNotStartedException ex)
            {
                throw new DeviceNotStartedWrapperException(ex);
            }
        }

        protected T SafeExecute<T>(Func<T> func)
        {
            // The lock sits inside the exception wrapper, so the lock is already released when a
            // DeviceNotStartedException is converted and rethrown.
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
            WrapExpectedExceptions(() =>
            {
                lock (TransactionOperationLock)
                {
                    action();
                }
            });
        }
    }
}
