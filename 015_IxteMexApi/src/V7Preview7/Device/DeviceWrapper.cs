/*
 * Base wrapper that forwards server device calls to a plugin device, converting data between the
 * two models and tagging settings with the device id.
 */
using System;
using System.Reactive;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.Data;
using IxteMex.Api.Devices;
using IxteMex.Api.Exceptions;
using IxteMex.Api.V7Preview7.Extensions;

namespace IxteMex.Api.V7Preview7.Device
{
    internal abstract partial class DeviceWrapper : IDeviceWrapper
    {
        protected readonly Guid DeviceId;

        protected DeviceWrapper(IDevice device, Guid deviceId)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            this.device = device;
            DeviceId = deviceId;
        }

        public DeviceInfo GetDeviceInfo() => device.GetDeviceInfo().ConvertToBrarovo();

        public void Start() => device.Start();

        public void Stop() => device.Stop();

        public void Setup(DeviceSettings settings) => device.Setup(settings.ConvertToApi(DeviceId));

        public void RemoveDevice() => device.RemoveDevice();

        /// <summary>
        /// State is stored on the wrapper and is not read from or written to the plugin device.
        /// </summary>
        public DeviceStateCode State { get; set; }

        public override string ToString() => device.DeviceName;

        /// <summary>
        /// Runs the action through the generic overload, returning Unit.Default only so that both
        /// overloads share one catch.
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
        /// Turns the plugin's DeviceNotStartedException into a DeviceNotStartedWrapperException
        /// that holds the original; any other exception passes through unchanged.
        /// </summary>
        protected static T WrapExpectedExceptions<T>(Func<T> func)
        {
            try
            {
                return func();
            }
            catch (DeviceNotStartedException exception)
            {
                throw new DeviceNotStartedWrapperException(exception);
            }
        }
    }
}
