/*
 * Adapts a remotable cash-register factory so it yields ICashRegisterWrapper instances. Create
 * converts the external settings into API cash-register settings for the device id, asks the
 * remote factory for a device, and wraps it with the factory code and the plugin host.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.Data;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Devices;
using IxteMex.Api.Ipc;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10.Extensions;

namespace IxteMex.Api.V10.Device
{
	internal sealed class CashRegisterFactoryWrapper : DeviceFactoryWrapper, ICashRegisterFactoryWrapper
	{
		private readonly IRemotableCashRegisterFactory cashRegisterFactory;
		private readonly IPluginHost plugin;

		public CashRegisterFactoryWrapper(IRemotableCashRegisterFactory cashRegisterFactory, IPluginHost plugin) : base(cashRegisterFactory)
		{
			this.cashRegisterFactory = cashRegisterFactory;
			this.plugin = plugin;
		}

		public ICashRegisterWrapper Create(Guid deviceId, ExternalDeviceSettings settings)
		{
			if (settings == null)
				throw new ArgumentNullException(nameof(settings));
			// settings.ConvertToApi runs and is cast before the factory is called, so a result
			// that is not CashRegisterSettings throws InvalidCastException without creating a
			// device.
			return new CashRegisterWrapper(
				cashRegisterFactory.Create(deviceId, (CashRegisterSettings)settings.ConvertToApi(deviceId)), deviceId, cashRegisterFactory.FactoryCode, plugin);
		}
	}
}
