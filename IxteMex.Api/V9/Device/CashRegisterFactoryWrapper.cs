/*
 * Creates cash register wrappers from a remotable cash register factory and a plugin host, both
 * captured at construction. Create rejects null settings, converts them to API settings for the
 * given device id, and has the remote factory build the register. It then wraps the register
 * together with the device id, the factory's code and the plugin host.
 */
extern alias IxteMexApiV9;
namespace IxteMex.Api.V9.Device
{
    using System;

    using Extensions;

    using Brarovo.Data;
    using IxteMexApiV9::IxteMex.Api.Data.Device.Settings;
    using IxteMex.Api.Devices;
    using IxteMexApiV9::IxteMex.Api.Devices;
    using IxteMex.Api.Ipc;
    using IxteMexApiV9::IxteMex.Api.RemotingHelpers;

    /// <summary>
    /// <see cref="ICashRegisterFactoryWrapper"/>
    /// </summary>
    internal sealed partial class CashRegisterFactoryWrapper : DeviceFactoryWrapper, ICashRegisterFactoryWrapper
    {
        private readonly IRemotableCashRegisterFactory cashRegisterFactory;
        private readonly IPluginHost plugin;

        public CashRegisterFactoryWrapper(IRemotableCashRegisterFactory cashRegisterFactory, IPluginHost plugin)
            : base(cashRegisterFactory)
        {
            this.cashRegisterFactory = cashRegisterFactory;
            this.plugin = plugin;
        }

        /// <inheritdoc/>
        public ICashRegisterWrapper Create(Guid deviceId, ExternalDeviceSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            // The cast is direct, so settings that convert to another settings type throw
            // InvalidCastException before the factory is called.
            var remotingSettings = (CashRegisterSettings)settings.ConvertToApi(deviceId);
            var cashRegister = cashRegisterFactory.Create(deviceId, remotingSettings);
            return new CashRegisterWrapper(cashRegister, deviceId, cashRegisterFactory.FactoryCode, plugin);
        }
    }
}
