/*
 * Wraps a V6 plugin cash register factory. Create converts the host's device settings into V6 cash
 * register settings, asks the plugin factory for a device, and wraps that device in a
 * CashRegisterWrapper under the same device id. The same id is passed to the settings conversion,
 * the factory call and the wrapper.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using Brarovo.Data;
using IxteMex.Api.Devices;
using IxteMexApiV6::IxteMex.Api.Devices;
using IxteMex.Api.V6.Extensions;

namespace IxteMex.Api.V6.Device
{
    internal sealed partial class CashRegisterFactoryWrapper : DeviceFactoryWrapper, ICashRegisterFactoryWrapper
    {
        private readonly IxteMexApiV6::IxteMex.Api.Devices.ICashRegisterFactory cashRegisterFactory;

        #region public functions

        public CashRegisterFactoryWrapper(IxteMexApiV6::IxteMex.Api.Devices.ICashRegisterFactory cashRegisterFactory)
            : base(cashRegisterFactory)
        {
            this.cashRegisterFactory = cashRegisterFactory;
        }

        // Реализация интерфейса IDeviceFactoryWrapper.
        /// <summary>
        /// Создает экземпляр ICashRegisterWrapper.
        /// </summary>
        /// <param name="deviceId">Id кассы одинаковый для всех пользователей</param>
        public Api.Devices.ICashRegisterWrapper Create(Guid deviceId, ExternalDeviceSettings settings)
        {
            // Null settings are rejected before the factory is called. The converted settings are
            // cast to the V6 CashRegisterSettings type, so a conversion that yields any other
            // settings type throws InvalidCastException here.
            if (settings == null)
                throw new ArgumentNullException("settings");

            return new CashRegisterWrapper(
                cashRegisterFactory.Create(deviceId, (IxteMexApiV6::IxteMex.Api.Data.Device.Settings.CashRegisterSettings)settings.ConvertToApi(deviceId)),
                deviceId);
        }

        #endregion

    }
}
