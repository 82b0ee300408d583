/*
 * Exposes a remotable V8 device factory to the host as factory identity plus default device
 * settings, and serves as the base for concrete factory wrappers such as ScaleFactoryWrapper.
 */
extern alias IxteMexApiV8;
using Brarovo.Data;
using IxteMex.Api.Devices;
using IxteMexApiV8::IxteMex.Api.Devices;
using IxteMex.Api.V8.Extensions;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V8.Device
{
    internal abstract partial class DeviceFactoryWrapper : IDeviceFactoryWrapper
    {
        private readonly IRemotableDeviceFactory deviceFactory;

        protected DeviceFactoryWrapper(IRemotableDeviceFactory deviceFactory)
        {
            this.deviceFactory = deviceFactory;
            // FactoryInfo is built once from the factory's code and description at construction
            // and is not refreshed afterwards.
            FactoryInfo = new Factory(deviceFactory.FactoryCode, deviceFactory.Description);
        }

        public Factory FactoryInfo { get; }

        public ExternalDeviceSettings DefaultDeviceSettings
        {
            get
            {
                // Each get reads the factory's defaults again. If their FactoryCode is null, empty
                // or whitespace while FactoryInfo's code is not, the code is written onto the
                // returned settings object before conversion. For example, defaults with code ""
                // from a factory with code "X1" convert with "X1".
                var defaultDeviceSettings = deviceFactory.DefaultDeviceSettings;
                var factoryInfoFactoryCode = FactoryInfo.FactoryCode;
                if (string.IsNullOrWhiteSpace(defaultDeviceSettings.FactoryCode) && !string.IsNullOrWhiteSpace(factoryInfoFactoryCode))
                {
                    defaultDeviceSettings.FactoryCode = factoryInfoFactoryCode;
                }
                return defaultDeviceSettings.ConvertToBrarovo();
            }
        }
    }
}
