/*
 * Creates cash register wrappers: each Create converts the caller's settings, gets a device from
 * the remotable factory kept at construction, and wraps it with the device id, factory code and
 * plugin host.
 */
using System;
using Brarovo.Data;
using IxteMex.Api.Devices;
using IxteMex.Api.Ipc;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V9Preview7.Extensions;

namespace IxteMex.Api.V9Preview7.Device
{
	internal sealed partial class CashRegisterFactoryWrapper : DeviceFactoryWrapper, ICashRegisterFactoryWrapper
	{
		public CashRegisterFactoryWrapper(RemotableCashRegisterFactory cashRegisterFactory, IPluginHost plugin) : base(cashRegisterFactory)
		{
			// Kept in this class so Create can call the cash-register-specific Create and read
			// FactoryCode.
			this.cashRegisterFactory = cashRegisterFactory;
			this.plugin = plugin;
		}

		public ICashRegisterWrapper Create(Guid deviceId, ExternalDeviceSettings settings)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}
			return new CashRegisterWrapper(
				cashRegisterFactory.Create(deviceId, (Data.Device.Settings.CashRegisterSettings)((DeviceSettings)settings).ConvertToApi(deviceId)),
				deviceId, cashRegisterFactory.FactoryCode, plugin);
		}
	}
}
