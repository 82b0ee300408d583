using System;
using IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// A plug-in's cash register factory (V10's, creating V9's register class).
    /// </summary>
    public interface IRemotableCashRegisterFactory : IRemotableDeviceFactory
    {
        RemotableCashRegister Create(Guid deviceId, CashRegisterSettings settings);
    }
}
