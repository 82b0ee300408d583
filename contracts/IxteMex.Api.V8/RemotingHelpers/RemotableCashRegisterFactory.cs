using System;
using IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.RemotingHelpers
{
    /// <summary>
    /// The cash register factory a plug-in registers, as the front reaches it across the process
    /// boundary: it makes a cash register for a device id and its settings.
    /// </summary>
    public abstract class RemotableCashRegisterFactory : RemotableDeviceFactory, IRemotableCashRegisterFactory
    {
        public abstract RemotableCashRegister Create(Guid deviceId, CashRegisterSettings settings);
    }
}
