/*
 * Adds creation of a cash register wrapper, for a given device id and its settings, to the device
 * factory wrapper.
 */
using Brarovo.Data;
using System;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;

namespace IxteMex.Api.Devices
{
    /// <summary>
    /// Обёртка для IExternalCashRegisterFactory.
    /// </summary>
    internal interface ICashRegisterFactoryWrapper : IDeviceFactoryWrapper
    {
        ICashRegisterWrapper Create(Guid deviceId, ExternalDeviceSettings settings);
    }
}
