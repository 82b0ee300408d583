/*
 * Adapts a remotable cash-register factory to the wrapper interface: the constructor keeps the
 * factory and plugin host, and Create has that factory build a device from converted settings,
 * then wraps it with the device id, base factory code and plugin host.
 */
extern alias IxteMexApiV9;
#region Usings

using System;
using JetBrains.Annotations;
using Brarovo.Data;
using IxteMex.Api.Devices;
using IxteMexApiV9::IxteMex.Api.Devices;
using IxteMex.Api.Ipc;
using IxteMex.Api.V9.Extensions;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;

#endregion

namespace IxteMex.Api.V9.Device
{
	sealed internal partial class CashRegisterFactoryWrapper : DeviceFactoryWrapper, ICashRegisterFactoryWrapper
	{
		public CashRegisterFactoryWrapper([NotNull]RemotableCashRegisterFactory cashRegisterFactory, IPluginHost plugin) : base(cashRegisterFactory)
		{
			this.cashRegisterFactory = cashRegisterFactory;
			this.plugin = plugin;
		}

		#region Implementation ICashRegisterFactoryWrapper

		public ICashRegisterWrapper Create(Guid deviceId, [NotNull]ExternalDeviceSettings settings)
		{
			// Checked up front because settings is dereferenced when converted below.
			if (settings == null)
				throw new ArgumentNullException("settings");

			// The same deviceId goes both into the settings conversion and into the wrapper.
			return new CashRegisterWrapper(this.cashRegisterFactory.Create(deviceId, settings.ConvertToApi(deviceId)), deviceId, base.FactoryCode, plugin);
		}

		#endregion
	}
}
