using System;
using IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.Devices
{
    /// <summary>
    /// A plug-in that makes cash registers of one kind (registered through IOperationService.RegisterCashRegisterFactory).
    /// </summary>
    public interface ICashRegisterFactory : IDeviceFactory
    {
        ICashRegister Create(Guid deviceId, CashRegisterSettings settings);
    }
}
