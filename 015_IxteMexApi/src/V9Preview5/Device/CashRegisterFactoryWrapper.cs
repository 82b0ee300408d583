/*
 * Wraps a remotable cash register factory so each created cash register comes back wrapped, with
 * its external settings converted first.
 */
using System;
using Brarovo.Data;
using IxteMex.Api.Ipc;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.Devices;
using IxteMex.Api.V9Preview5.Extensions;

namespace IxteMex.Api.V9Preview5.Device
{
    sealed internal partial class CashRegisterFactoryWrapper : DeviceFactoryWrapper, ICashRegisterFactoryWrapper
    {
        public CashRegisterFactoryWrapper(RemotableCashRegisterFactory cashRegisterFactory, IPluginHost plugin)
            : base(cashRegisterFactory)
        {
            this.cashRegisterFactory = cashRegisterFactory;
            this.plugin = plugin;
        }

        public ICashRegisterWrapper Create(Guid deviceId, ExternalDeviceSettings settings)
        {
            // Fails with an argument error before any conversion or remote call happens.
            if (settings == null) throw new ArgumentNullException(nameof(settings));

            // The same device id goes to the settings conversion, the factory and the wrapper; the
            // converted settings must be cash register settings for the cast to succeed.
            return new CashRegisterWrapper(cashRegisterFactory.Create(deviceId, (Data.Device.Settings.CashRegisterSettings)settings.ConvertToApi(deviceId)), deviceId,
                FactoryCode, plugin);
        }
    }
}
