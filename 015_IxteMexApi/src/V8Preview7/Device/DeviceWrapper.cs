/*
 * Base adapter for plugin hardware devices. All calls to the wrapped device are serialized through
 * one lock object per wrapper, and data is converted between API and server form. The public
 * lifecycle methods lock but let device exceptions pass unchanged. Subclasses use SafeExecute,
 * which takes the same lock and also turns DeviceNotStartedException into
 * DeviceNotStartedWrapperException.
 */
using System;
using System.Reactive;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.Data;
using IxteMex.Api.Devices;
using IxteMex.Api.Exceptions;
using IxteMex.Api.V8Preview7.Extensions;
using DeviceStateCode = Brarovo.CashServer.Services.Data.DeviceStateCode;

namespace IxteMex.Api.V8Preview7.Device {
    internal abstract partial class DeviceWrapper : IDeviceWrapper {
        /// <summary>
        /// Passed into the settings and result conversions so converted data is tagged with this
        /// device.
        /// </summary>
        protected readonly Guid DeviceId;
        protected readonly string FactoryCode;
        // Lock object on operations with hardware devices.
        protected readonly object TransactionOperationLock;

        protected DeviceWrapper(IDevice device, Guid deviceId, string factoryCode) {
            if (device == null) {
                throw new ArgumentNullException(nameof(device));
            }

            // The lock belongs to this wrapper instance, so two wrappers around the same device do
            // not block each other.
            TransactionOperationLock = new object();
            this.device = device;
            DeviceId = deviceId;
            FactoryCode = factoryCode;
        }

        public DeviceInfo GetDeviceInfo() {
            lock (TransactionOperationLock) {
                return device.GetDeviceInfo().ConvertToBrarovo();
            }
        }

        public void Start() {
            lock (TransactionOperationLock) {
                device.Start();
            }
        }

        public void Stop() {
            lock (TransactionOperationLock) {
                device.Stop();
            }
        }

        public void Setup(DeviceSettings settings) {
            lock (TransactionOperationLock) {
                device.Setup(settings.ConvertToApi(DeviceId));
            }
        }

        public void RemoveDevice() {
            lock (TransactionOperationLock) {
                device.RemoveDevice();
            }
        }
        
        /// <summary>
        /// A plain property. Reading or setting it does not take the transaction lock.
        /// </summary>
        public DeviceStateCode State { get; set; }

        /// <summary>
        /// This takes the lock, so it waits while any device operation is running.
        /// </summary>
        public override string ToString() {
            lock (TransactionOperationLock) {
                return device.DeviceName;
            }
        }

        /// <summary>
        /// Adapts an Action to the Func overload by returning Unit.Default, so the exception
        /// translation is written only once.
        /// </summary>
        private static void WrapExpectedExceptions(Action action) {
            WrapExpectedExceptions(() => {
                action();
                return Unit.Default;
            });
        }

        /// <summary>
        /// Only DeviceNotStartedException is translated. The original exception is kept as the
        /// inner argument, and any other exception propagates unchanged.
        /// </summary>
        private static T WrapExpectedExceptions<T>(Func<T> func) {
            try {
                return func();
            } catch (DeviceNotStartedException e) {
                throw new DeviceNotStartedWrapperException(e);
            }
        }

        protected T SafeExecute<T>(Func<T> func) {
            // The lock sits inside the translated call, so it is released before the wrapper
            // exception is thrown.
            return WrapExpectedExceptions(() => {
                lock (TransactionOperationLock) {
                    return func();
                }
            });
        }

        protected void SafeExecute(Action action) {
            WrapExpectedExceptions(() => {
                lock (TransactionOperationLock) {
                    action();
                }
            });
        }
    }
}
