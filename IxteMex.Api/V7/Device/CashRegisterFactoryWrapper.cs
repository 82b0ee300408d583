/*
 * Adapts a V7 cash register factory to ICashRegisterFactoryWrapper: Create converts the caller's
 * settings to V7 API form, has the wrapped factory build the register, and wraps the result with
 * its device id. The extern alias keeps the V7 assembly's namespaces apart from the local ones.
 */
extern alias IxteMexApiV7;
using System;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Devices;
using IxteMexApiV7::IxteMex.Api.Devices;
using IxteMex.Api.V7.Extensions;

namespace IxteMex.Api.V7.Device
{
    internal sealed partial class CashRegisterFactoryWrapper : DeviceFactoryWrapper, ICashRegisterFactoryWrapper
    {
        /// <summary>
        /// Kept with its specific type so Create can call the cash-register factory method.
        /// </summary>
        private readonly ICashRegisterFactory cashRegisterFactory;

        public CashRegisterFactoryWrapper(ICashRegisterFactory cashRegisterFactory)
            : base(cashRegisterFactory)
        {
            this.cashRegisterFactory = cashRegisterFactory;
        }

        public ICashRegisterWrapper Create(Guid deviceId, ExternalDeviceSettings settings)
        {
            if (settings == null) throw new ArgumentNullException("settings");
            // If ConvertToApi returns anything other than CashRegisterSettings, the cast throws
            // InvalidCastException before the factory is called.
            return new CashRegisterWrapper(cashRegisterFactory.Create(deviceId, (CashRegisterSettings)settings.ConvertToApi(deviceId)), deviceId);
        }
    }
}
