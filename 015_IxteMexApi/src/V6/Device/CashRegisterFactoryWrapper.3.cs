/*
 * Adapts a V6 cash register factory to ICashRegisterFactoryWrapper. The factory is passed to the
 * DeviceFactoryWrapper base and also kept here, and Create converts the settings, builds the
 * device and wraps it in a CashRegisterWrapper under the same device ID.
 */
extern alias IxteMexApiV6;
namespace IxteMex.Api.V6.Device
{
    using System;

    using Brarovo.CashServer.Services.Data.Device;
    using IxteMex.Api.Devices;
    using IxteMexApiV6::IxteMex.Api.Devices;
    using IxteMex.Api.Data.Common;
    using IxteMexApiV6::IxteMex.Api.Data.Common;
    using IxteMexApiV6::IxteMex.Api.Data.Device.Settings;
    using IxteMex.Api.UI;
    using IxteMexApiV6::IxteMex.Api.UI;

    using agent = Brarovo.CashServer.Services.Data.AgentTasks;
    using api = IxteMexApiV6::IxteMex.Api.V6;
    using IxteMex.Api.V6.Extensions;

    internal sealed class CashRegisterFactoryWrapper : DeviceFactoryWrapper, ICashRegisterFactoryWrapper
    {
        private readonly ICashRegisterFactory cashRegisterFactory;

        public CashRegisterFactoryWrapper(ICashRegisterFactory cashRegisterFactory) : base(cashRegisterFactory)
        {
            this.cashRegisterFactory = cashRegisterFactory;
        }

        public ICashRegisterWrapper Create(Guid deviceId, ICashRegisterSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            // The converted settings are cast directly, so a conversion result of another type
            // throws InvalidCastException before the factory is called.
            return new CashRegisterWrapper(cashRegisterFactory.Create(deviceId, (CashRegisterSettings) settings.ConvertToApi()),
                deviceId);
        }
    }
}
