using System;
using IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.Devices
{
    public interface IScaleFactory : IDeviceFactory
    {
        IScale Create(Guid deviceId, DeviceSettings settings);
    }
}
