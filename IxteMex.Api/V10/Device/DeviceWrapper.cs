/*
 * Base adapter between the server and a plugin device. Every call into the device is made while
 * holding one lock per wrapper, so no two calls into the same plugin device overlap, and data is
 * converted between API and server types. Derived wrappers call the device through SafeExecute,
 * which takes the same lock and rethrows DeviceNotStartedException as
 * DeviceNotStartedWrapperException. The lifecycle methods in this class take the lock but let
 * exceptions pass through as thrown.
 */
using System;
using System.Reactive;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.Data;
using IxteMex.Api.Devices;
using IxteMex.Api.Exceptions;
using IxteMex.Api.V10.Extensions;

namespace IxteMex.Api.V10.Device
{
    internal abstract partial class DeviceWrapper : IDeviceWrapper
    {
        /// <summary>The plug-in device every call goes to, under TransactionOperationLock.</summary>
        private readonly IDevice device;

        /// <summary>
        /// Device identity passed into settings conversion, as in Setup, and available to derived
        /// wrappers.
        /// </summary>
        protected readonly Guid DeviceId;
        protected readonly string FactoryCode;

        /// <summary>
        /// Object used to block several simultaneously method calls
        /// </summary>
        protected readonly object TransactionOperationLock = new object();

        /// <summary>
        /// Throws on a null device; deviceId and factoryCode are stored as given.
        /// </summary>
        protected DeviceWrapper(IDevice device, Guid deviceId, string factoryCode)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));
            this.device = device;
            DeviceId = deviceId;
            FactoryCode = factoryCode;
        }

        #region Implementation of IDeviceWrapper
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

        /// <summary>
        /// Plain auto-property: callers store the state here, it is not read from the plugin
        /// device, and it is not guarded by the lock.
        /// </summary>
        public DeviceStateCode State { get; set; }

        public abstract AgentPostResult SearchSettings(AgentTask task);

        public abstract AgentPostResult ConfigureSettings(AgentTask task);

        #endregion

        /// <summary>
        /// Even ToString takes the lock, so it waits while another device call is running.
        /// </summary>
        public override string ToString()
        {
            lock (TransactionOperationLock)
            {
                return device.DeviceName;
            }
        }

        #region Exception wrappers

        /// <summary>
        /// Reuses the generic overload by returning Unit.Default, so the exception mapping exists
        /// in one place.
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
        /// Only DeviceNotStartedException is translated, into a DeviceNotStartedWrapperException
        /// built from the original; every other exception propagates unchanged.
        /// </summary>
        private static T WrapExpectedExceptions<T>(Func<T> func)
        {
            try
            {
                return func();
            }
            catch (DeviceNotStartedException e)
            {
                throw new DeviceNotStartedWrapperException(e);
            }
        }

        /// <summary>
        /// Executes func under the lock and returns its value, wrapping expected device exceptions.
        /// </summary>
        protected T SafeExecute<T>(Func<T> func)
        {
            // The lock is taken inside the wrapped function, so it is released before any
            // exception is translated.
            return WrapExpectedExceptions(() =>
            {
                lock (TransactionOperationLock)
                {
                    return func();
                }
            });
        }

        /// <summary>
        /// Executes void method under the lock and wraps expected device exceptions.
        /// </summary>
        protected void SafeExecute(Action action)
        {
            // Same order as the generic overload: the lock is taken inside, and translation
            // happens outside it.
            WrapExpectedExceptions(() =>
            {
                lock (TransactionOperationLock)
                {
                    action();
                }
            });
        }

        #endregion
    }
}
