/*
 * Creates cash-register wrappers from external device settings through a remotable factory. Create
 * converts the settings for the given device id, asks the stored factory for the device, and wraps
 * it with that id, the factory code and the plugin host saved by the constructor.
 */
using System;
using Brarovo.Data;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Devices;
using IxteMex.Api.Ipc;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V9Preview3.Extensions;

namespace IxteMex.Api.V9Preview3.Device
{
    /// <summary>
    /// Реализация фабрики кассовых аппаратов.
    /// </summary>
    internal sealed partial class CashRegisterFactoryWrapper : DeviceFactoryWrapper, ICashRegisterFactoryWrapper
    {
        public CashRegisterFactoryWrapper(RemotableCashRegisterFactory cashRegisterFactory, IPluginHost plugin)
            : base(cashRegisterFactory)
        {
            this.cashRegisterFactory = cashRegisterFactory;
            this.plugin = plugin;
        }

        public ICashRegisterWrapper Create(Guid deviceId, ExternalDeviceSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));
            // The settings object must be a DeviceSettings whose conversion yields
            // CashRegisterSettings; otherwise either cast throws InvalidCastException.
            var apiSettings = (CashRegisterSettings)((DeviceSettings)settings).ConvertToApi(deviceId);
            return new CashRegisterWrapper(cashRegisterFactory.Create(deviceId, apiSettings), deviceId, cashRegisterFactory.FactoryCode, plugin);
        }
    }
}
