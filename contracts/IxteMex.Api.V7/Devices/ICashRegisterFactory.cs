using System;
using IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.Devices
{
    public interface ICashRegisterFactory : IDeviceFactory
    {
        ICashRegister Create(Guid deviceId, CashRegisterSettings settings);
    }
}
