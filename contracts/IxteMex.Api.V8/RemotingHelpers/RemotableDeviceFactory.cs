using System;
using IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// A device factory a plug-in registers, as the front reaches it across the process boundary:
    /// its code, description and the settings a new device starts with.
    /// </summary>
    public abstract class RemotableDeviceFactory : MarshalByRefObject, IRemotableDeviceFactory
    {
        public abstract string FactoryCode { get; }

        public abstract string Description { get; }

        public abstract DeviceSettings DefaultDeviceSettings { get; }
    }
}
