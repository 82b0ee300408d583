/*
 * Base for V10 device-factory adapters. It keeps the plugin's remotable factory, captures its code
 * and description once as a Factory, and exposes the plugin's default settings converted to the
 * server's type, filling in a missing factory code.
 */
using Brarovo.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Devices;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10.Extensions;
using DeviceSettings = IxteMex.Api.Data.Device.Settings.DeviceSettings;

namespace IxteMex.Api.V10.Device
{
    internal abstract partial class DeviceFactoryWrapper : IDeviceFactoryWrapper
    {
        /// <summary>The plug-in factory: its code, description and default settings.</summary>
        private readonly IRemotableDeviceFactory deviceFactory;

        /// <summary>
        /// FactoryInfo is built once here from the plugin's code and description and does not
        /// follow later changes on the plugin side.
        /// </summary>
        protected DeviceFactoryWrapper(IRemotableDeviceFactory deviceFactory)
        {
            this.deviceFactory = deviceFactory;
            FactoryInfo = new Factory(deviceFactory.FactoryCode, deviceFactory.Description);
        }

        public Factory FactoryInfo { get; }
        
        public ExternalDeviceSettings DefaultDeviceSettings
        {
            get
            {
                // Read from the plugin on every access; the fill-in below writes into the object
                // returned here.
                DeviceSettings defaultDeviceSettings = deviceFactory.DefaultDeviceSettings;
                string factoryCode = FactoryInfo.FactoryCode;
                // The code is filled in only when the defaults leave it blank and the captured
                // code is not blank; defaults that carry their own code keep it.
                if (string.IsNullOrWhiteSpace(defaultDeviceSettings.FactoryCode) && !string.IsNullOrWhiteSpace(factoryCode))
                    defaultDeviceSettings.FactoryCode = factoryCode;
                return defaultDeviceSettings.ConvertToBrarovo();
            }
        }
    }
}
