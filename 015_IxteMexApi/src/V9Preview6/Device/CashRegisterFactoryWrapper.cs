/*
 * Wraps a remotable cash register factory so callers pass external device settings and get back a
 * register wrapper carrying the device id, factory code and plugin host.
 */
using System;
using Brarovo.Data;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Devices;
using IxteMex.Api.Ipc;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V9Preview6.Extensions;

namespace IxteMex.Api.V9Preview6.Device
{
    /// <exclude />
    internal sealed partial class CashRegisterFactoryWrapper : DeviceFactoryWrapper, ICashRegisterFactoryWrapper
    {
        public CashRegisterFactoryWrapper(RemotableCashRegisterFactory cashRegisterFactory, IPluginHost plugin) :
            base(cashRegisterFactory)
        {
            this.cashRegisterFactory = cashRegisterFactory;
            this.plugin = plugin;
        }

        public ICashRegisterWrapper Create(Guid deviceId, ExternalDeviceSettings settings)
        {
            // Null settings are rejected before any call reaches the factory.
            if (settings == null)
                throw new ArgumentNullException("settings");

            // The converted settings must be CashRegisterSettings, otherwise the cast throws.
            return new CashRegisterWrapper(cashRegisterFactory.Create(deviceId,
                (CashRegisterSettings) settings.ConvertToApi(deviceId)), deviceId, ((RemotableDeviceFactory) cashRegisterFactory).FactoryCode, plugin);
        }
    }
}
