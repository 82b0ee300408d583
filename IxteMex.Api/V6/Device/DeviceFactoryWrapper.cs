extern alias IxteMexApiV6;
using IxteMex.Api.Devices;
using IxteMexApiV6::IxteMex.Api.Devices;
using IxteMex.Api.V6.Extensions;

namespace IxteMex.Api.V6.Device
{
    /// <summary>
    /// Base for factory adapters: exposes the plugin factory's code name and default settings in
    /// host types.
    /// </summary>
    internal abstract class DeviceFactoryWrapper : IDeviceFactoryWrapper
    {
        private readonly IDeviceFactory deviceFactory;

        protected DeviceFactoryWrapper(IDeviceFactory deviceFactory)
        {
            this.deviceFactory = deviceFactory;
            // The host factory record gets a null first argument and only the plugin's code name.
            FactoryInfo = new Factory(null, deviceFactory.CodeName);
        }

        public Factory FactoryInfo { get; }

        /// <summary>
        /// Converted again on every read, so each caller gets the plugin's current defaults.
        /// </summary>
        public Brarovo.Data.ExternalDeviceSettings DefaultDeviceSettings => deviceFactory.DefaultDeviceSettings.ConvertToBrarovo();
    }
}
