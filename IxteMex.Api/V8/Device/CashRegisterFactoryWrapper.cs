/*
 * Wraps a remotable cash register factory so that each driver it creates comes back as a cash
 * register wrapper bound to its device id and the factory code.
 */
extern alias IxteMexApiV8;
using System;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Devices;
using IxteMexApiV8::IxteMex.Api.Devices;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V8.Extensions;
using Brarovo.Data;

namespace IxteMex.Api.V8.Device
{
    internal sealed partial class CashRegisterFactoryWrapper : DeviceFactoryWrapper, ICashRegisterFactoryWrapper
    {
        public CashRegisterFactoryWrapper(IRemotableCashRegisterFactory cashRegisterFactory) : base(cashRegisterFactory)
        {
            // The typed factory is kept here, because Create calls its Create and reads its
            // FactoryCode.
            this.cashRegisterFactory = cashRegisterFactory;
        }

        public ICashRegisterWrapper Create(Guid deviceId, ExternalDeviceSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException("settings");
            // Settings are converted for this device and cast to the cash register type, so a
            // converted value of another type makes the cast throw.
            return new CashRegisterWrapper(cashRegisterFactory.Create(deviceId, (CashRegisterSettings)settings.ConvertToApi(deviceId)), deviceId, cashRegisterFactory.FactoryCode);
        }
    }
}
