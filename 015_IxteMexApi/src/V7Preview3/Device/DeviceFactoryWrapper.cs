/*
 * Base class for device factory adapters. It exposes the wrapped API factory's code name and
 * default settings to the cash server, and it converts the settings to the server's type on every
 * read rather than caching them.
 */
#region

using Brarovo.CashServer.Services.Data.Device;
using IxteMex.Api.Devices;
using IxteMex.Api.V7Preview3.Extensions;

#endregion

namespace IxteMex.Api.V7Preview3.Device
{
    internal abstract class DeviceFactoryWrapper : IDeviceFactoryWrapper
    {
        private readonly IDeviceFactory deviceFactory;

        protected DeviceFactoryWrapper(IDeviceFactory deviceFactory)
        {
            this.deviceFactory = deviceFactory;
        }

        public string CodeName
        {
            get { return this.deviceFactory.CodeName; }
        }

        public IDeviceSettings DefaultDeviceSettings
        {
            get { return this.deviceFactory.DefaultDeviceSettings.ConvertToBrarovo(); }
        }
    }
}
