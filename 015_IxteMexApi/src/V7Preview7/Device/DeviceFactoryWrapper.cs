/*
 * Base for plugin device factories that exposes the factory's code name and default settings to
 * the server, converting the settings into the server's type on every read.
 */
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.Data;
using IxteMex.Api.Devices;
using IxteMex.Api.V7Preview7.Extensions;

namespace IxteMex.Api.V7Preview7.Device
{
    internal abstract partial class DeviceFactoryWrapper : IDeviceFactoryWrapper
    {
        protected DeviceFactoryWrapper(IDeviceFactory deviceFactory)
        {
            this.deviceFactory = deviceFactory;
        }

        public string CodeName => deviceFactory.CodeName;

        public ExternalDeviceSettings DefaultDeviceSettings => deviceFactory.DefaultDeviceSettings.ConvertToBrarovo();
    }
}
