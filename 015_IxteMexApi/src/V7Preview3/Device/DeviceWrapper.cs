/*
 * Base class for device adapters. It forwards start, stop, setup and removal to an API device and
 * converts info and settings between the API and server types. It also gives subclasses a helper
 * that turns a not-started error into the server-side wrapper exception.
 */
#region

using System;
using System.Reactive;
using Brarovo.CashServer.Services.Data.Device;
using IxteMex.Api.Devices;
using IxteMex.Api.Exceptions;
using IxteMex.Api.V7Preview3.Extensions;

#endregion

namespace IxteMex.Api.V7Preview3.Device
{
    internal abstract class DeviceWrapper : IDeviceWrapper
    {
        /// <summary>
        /// Protected so that subclasses can attach it to the results they convert.
        /// </summary>
        protected readonly Guid DeviceId;

        private readonly IDevice device;

        protected DeviceWrapper(IDevice device, Guid deviceId)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            this.device = device;
            this.DeviceId = deviceId;
        }

        public DeviceInfo GetDeviceInfo()
        {
            var deviceInfo = device.GetDeviceInfo();
            return deviceInfo.ConvertToBrarovo();
        }

        public void Start()
        {
            device.Start();
        }

        public void Stop()
        {
            device.Stop();
        }

        public void Setup(IDeviceSettings settings)
        {
            device.Setup(settings.ConvertToApi());
        }

        public void RemoveDevice()
        {
            device.RemoveDevice();
        }

        /// <summary>
        /// A plain auto-property not linked to the device. Nothing here sets it, so it holds
        /// whatever callers last assigned.
        /// </summary>
        public DeviceState State { get; set; }

        public override string ToString()
        {
            return device.DeviceName;
        }

        protected static void WrapExpectedExceptions(Action action)
        {
            // The action is adapted into a Func returning Unit so that both overloads share one
            // try/catch.
            WrapExpectedExceptions(() =>
            {
                action();
                return Unit.Default;
            });
        }

        protected static T WrapExpectedExceptions<T>(Func<T> func)
        {
            try
            {
                return func();
            }
            catch (DeviceNotStartedException ex)
            {
                // Only DeviceNotStartedException is translated, with the original kept as an
                // argument; any other exception propagates unchanged.
                throw new DeviceNotStartedWrapperException(ex);
            }
        }
    }
}
