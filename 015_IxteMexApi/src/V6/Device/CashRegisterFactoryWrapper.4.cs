/*
 * Adapts the plugin API's cash-register factory to the server's ICashRegisterFactoryWrapper
 * interface. The factory is given to the DeviceFactoryWrapper base and is also kept with its
 * specific type for Create, which builds a device from converted settings and wraps it in a
 * CashRegisterWrapper.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using Brarovo.Data;
using IxteMexApiV6::IxteMex.Api.Data.Device;
using IxteMex.Api.Devices;
using IxteMexApiV6::IxteMex.Api.Devices;
using IxteMex.Api.UI;
using IxteMexApiV6::IxteMex.Api.UI;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using IxteMex.Api.Common;
using IxteMex.Api.V6.Data.Device;
using IxteMex.Api.V6.Extensions;
using ICashRegister = IxteMexApiV6::IxteMex.Api.Devices.ICashRegister;
using IPrinterRef = IxteMexApiV6::IxteMex.Api.Data.Print.IPrinterRef;
using IViewManager = IxteMexApiV6::IxteMex.Api.UI.IViewManager;
using ICashRegisterSettings = Brarovo.CashServer.Services.Data.Device.ICashRegisterSettings;
using IDeviceSettings = Brarovo.CashServer.Services.Data.Device.IDeviceSettings;
using CashRegisterSettings = IxteMexApiV6::IxteMex.Api.Data.Device.Settings.CashRegisterSettings;

namespace IxteMex.Api.V6.Device
{
    /// <summary>
    /// Обёртка для <see cref="Devices.ICashRegisterFactory"/>.
    /// </summary>
    internal sealed class CashRegisterFactoryWrapper : DeviceFactoryWrapper, ICashRegisterFactoryWrapper
    {
        private readonly Devices.ICashRegisterFactory cashRegisterFactory;

        public CashRegisterFactoryWrapper(Devices.ICashRegisterFactory cashRegisterFactory) : base(cashRegisterFactory)
        {
            this.cashRegisterFactory = cashRegisterFactory;
        }

        public ICashRegisterWrapper Create(Guid deviceId, ICashRegisterSettings settings)
        {
            if (settings == null) throw new ArgumentNullException(nameof(settings));

            // The settings go through IDeviceSettings.ConvertToApi and are then cast to the API
            // CashRegisterSettings; the cast throws InvalidCastException if the conversion yields
            // another type. deviceId goes to both the factory and the wrapper, so the wrapper's
            // results carry the same id.
            return new CashRegisterWrapper(cashRegisterFactory.Create(deviceId, (CashRegisterSettings)((IDeviceSettings)settings).ConvertToApi()), deviceId);
        }
    }
}
