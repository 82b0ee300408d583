using System;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Devices;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// The scale factory a plug-in registers, as the front reaches it across the process boundary.
    /// </summary>
    public abstract class RemotableScaleFactory : RemotableDeviceFactory, IRemotableScaleFactory
    {
        public abstract IScale Create(Guid deviceId, DeviceSettings settings);
    }
}
