using System;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Devices;

namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableScaleFactory : IRemotableDeviceFactory
    {
        IScale Create(Guid deviceId, DeviceSettings settings);
    }
}
