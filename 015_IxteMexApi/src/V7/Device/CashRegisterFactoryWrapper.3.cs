extern alias IxteMexApiV7;
using System;

using Brarovo.CashServer.Services.Data.Device;
using IxteMex.Api.Devices;
using IxteMexApiV7::IxteMex.Api.Devices;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Extensions;

namespace IxteMex.Api.V7.Device;

sealed partial class CashRegisterFactoryWrapper : DeviceFactoryWrapper, ICashRegisterFactoryWrapper
{
#if REPEAT_OF_CashRegisterFactoryWrapper
    // a repeat: the built copy stands in Device/CashRegisterFactoryWrapper.cs
    public CashRegisterFactoryWrapper(ICashRegisterFactory cashRegisterFactory)
        : base(cashRegisterFactory)
    {
        this.cashRegisterFactory = cashRegisterFactory;
    }
#endif

    #region ICashRegisterFactoryWrapper Members

    public ICashRegisterWrapper Create(Guid deviceId, ICashRegisterSettings settings)
    {
        if (settings == null) {
            throw new ArgumentNullException("settings");
        }
        
        // Settings are converted to the API form and cast to the cash register settings type; a
        // different converted type makes the cast throw InvalidCastException. The device id is
        // passed both to the factory and to the wrapper.
        return new CashRegisterWrapper(cashRegisterFactory.Create(deviceId, ((IxteMexApiV7::IxteMex.Api.Data.Device.Settings.CashRegisterSettings)settings.ConvertToApi())), deviceId);
    }

    #endregion

#if REPEAT_OF_CashRegisterFactoryWrapper
    // a repeat: the built copy stands in Device/CashRegisterFactoryWrapper.cs
    private readonly ICashRegisterFactory cashRegisterFactory;
#endif
}
