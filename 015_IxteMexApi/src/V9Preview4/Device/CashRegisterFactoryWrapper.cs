/*
 * Creates cash register wrappers: external settings are converted to the API's cash register
 * settings, the remotable factory makes the device, and the result is wrapped with its id, factory
 * code and plugin host.
 */
using System;
using Brarovo.Data;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Devices;
using IxteMex.Api.Ipc;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V9Preview1.Device;
using IxteMex.Api.V9Preview4.Extensions;

namespace IxteMex.Api.V9Preview4.Device
{
    internal sealed partial class CashRegisterFactoryWrapper : DeviceFactoryWrapper, ICashRegisterFactoryWrapper
    {
        public CashRegisterFactoryWrapper(RemotableCashRegisterFactory cashRegisterFactory, IPluginHost plugin) : base(cashRegisterFactory)
        {
            // Kept with its cash register type for Create.
            this.cashRegisterFactory = cashRegisterFactory;
            this.plugin = plugin;
        }

        public ICashRegisterWrapper Create(Guid deviceId, ExternalDeviceSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            // Both casts throw InvalidCastException unless settings is a
            // Brarovo.Data.DeviceSettings whose conversion yields CashRegisterSettings.
            return new CashRegisterWrapper(cashRegisterFactory.Create(deviceId,
                (CashRegisterSettings)((Brarovo.Data.DeviceSettings)settings).ConvertToApi(deviceId)), deviceId, cashRegisterFactory.FactoryCode, plugin);
        }
    }
}
