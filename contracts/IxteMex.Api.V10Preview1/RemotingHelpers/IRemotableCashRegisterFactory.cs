using System;
using IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableCashRegisterFactory : IRemotableDeviceFactory
    {
        IRemotableCashRegister Create(Guid deviceId, CashRegisterSettings settings);
    }
}
