/*
 * Adapts a V6 external device-processor creator to the internal creator contract, passing its code
 * name and default settings straight through. Every processor it builds is wrapped together with
 * the licensable operations given to this creator.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using IxteMex.Api.Licensing;
using IxteMexApiV6::IxteMex.Api.V6.Data.Device.Settings;

namespace IxteMex.Api.V6.Device {
    internal sealed class DeviceProcessorCreatorWrapper : IDeviceProcessorCreatorWrapper {
        private readonly IExternalDeviceProcessorCreator deviceProcessorCreator;
        private readonly LicensableOperations allowedOperations;

        public DeviceProcessorCreatorWrapper(IExternalDeviceProcessorCreator deviceProcessorCreator, LicensableOperations allowedOperations) {
            this.deviceProcessorCreator = deviceProcessorCreator;
            this.allowedOperations = allowedOperations;
        }

        public string CodeName { get { return deviceProcessorCreator.CodeName; } }

        public ExternalDeviceSettings DefaultDeviceSettings { get { return deviceProcessorCreator.DefaultDeviceSettings; } }

        /// <summary>
        /// Each call asks the inner creator for a new processor and wraps it, with deviceId and
        /// settings passed unchanged; an exception from the inner creator reaches the caller.
        /// </summary>
        public IDeviceProcessorWrapper CreateDeviceProcessor(Guid deviceId, ExternalDeviceSettings deviceSettings) {
            var deviceProcessor = deviceProcessorCreator.CreateDeviceProcessor(deviceId, deviceSettings);
            return new DeviceProcessorWrapper(deviceProcessor, allowedOperations);
        }
    }
}
