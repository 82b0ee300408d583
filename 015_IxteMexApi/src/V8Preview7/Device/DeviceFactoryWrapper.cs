/*
 * Base adapter for a plugin's remotable device factory. It exposes the factory's code and
 * description as a Factory record and returns the factory's default device settings in server
 * form.
 */
using System;
using Brarovo.Data;
using IxteMex.Api.Devices;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V8Preview7.Extensions;

namespace IxteMex.Api.V8Preview7.Device {
    internal abstract partial class DeviceFactoryWrapper : IDeviceFactoryWrapper {
        /// <summary>
        /// FactoryInfo is built once from the factory's code and description and is not refreshed
        /// afterward.
        /// </summary>
        protected DeviceFactoryWrapper(RemotableDeviceFactory deviceFactory) {
            this.deviceFactory = deviceFactory;
            FactoryInfo = new Factory(deviceFactory.FactoryCode, deviceFactory.Description);
        }

        public Factory FactoryInfo { get; }

        public ExternalDeviceSettings DefaultDeviceSettings {
            get {
                var result = deviceFactory.DefaultDeviceSettings;
                var factoryCode = FactoryInfo.FactoryCode;
                // This fills in a missing factory code. If the settings carry a blank code and the
                // factory's code is "X", the returned settings carry "X". A non-blank code in the
                // settings is kept.
                if (String.IsNullOrWhiteSpace(result.FactoryCode) && !String.IsNullOrWhiteSpace(factoryCode)) {
                    result.FactoryCode = factoryCode;
                }
                return result.ConvertToBrarovo();
            }
        }
    }
}
