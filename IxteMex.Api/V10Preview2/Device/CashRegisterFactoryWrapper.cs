/*
 * Builds cash register wrappers from a remotable plugin factory. Create rejects null settings,
 * converts them to API settings for the given device id and casts the result to
 * CashRegisterSettings, which throws InvalidCastException if another settings type comes back. The
 * new register is then wrapped with the device id, the factory's code and the plugin host given to
 * the constructor.
 */
extern alias IxteMexApiV10;
using System;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV10::IxteMex.Api.Devices;
using IxteMex.Api.Devices;
using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10Preview2.Extensions;

namespace IxteMex.Api.V10Preview2.Device
{
    using IxteMexApiV10::IxteMex.Api;
	internal sealed partial class CashRegisterFactoryWrapper : DeviceFactoryWrapper, ICashRegisterFactoryWrapper
	{
		private readonly IRemotableCashRegisterFactory cashRegisterFactory;
		private readonly Ipc.IPluginHost plugin;

		public CashRegisterFactoryWrapper(IRemotableCashRegisterFactory cashRegisterFactory, Ipc.IPluginHost plugin) : base(cashRegisterFactory)
		{
			this.cashRegisterFactory = cashRegisterFactory;
			this.plugin = plugin;
		}

		public ICashRegisterWrapper Create(Guid deviceId, ExternalDeviceSettings settings)
		{
			settings.AssertArgumentNotNull("settings");
			return new CashRegisterWrapper(cashRegisterFactory.Create(deviceId, (CashRegisterSettings)settings.ConvertToApi(deviceId)), deviceId, cashRegisterFactory.FactoryCode, plugin);
		}
	}
}
