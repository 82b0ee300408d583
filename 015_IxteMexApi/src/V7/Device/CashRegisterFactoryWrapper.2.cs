extern alias IxteMexApiV7;
using System;
using IxteMexApiV7::IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Devices;
using IxteMexApiV7::IxteMex.Api.Devices;
using SettingsWrapper = Brarovo.Data.ExternalDeviceSettings;
using IxteMex.Api.V7.Extensions;

namespace IxteMex.Api.V7.Device
{
	/// <summary>
	/// Wraps a factory from the older plugin interface so the host can create cash registers
	/// through it.
	/// </summary>
	internal sealed partial class CashRegisterFactoryWrapper: DeviceFactoryWrapper, ICashRegisterFactoryWrapper
	{
#if REPEAT_OF_CashRegisterFactoryWrapper
		// a repeat: the built copy stands in Device/CashRegisterFactoryWrapper.cs
		private readonly ICashRegisterFactory cashRegisterFactory;

		public CashRegisterFactoryWrapper( ICashRegisterFactory cashRegisterFactory )
			: base( cashRegisterFactory )
		{
			this.cashRegisterFactory = cashRegisterFactory;
		}
#endif
		
		public IxteMex.Api.Devices.ICashRegisterWrapper Create(Guid deviceId, SettingsWrapper settings)
		{
			if (settings == null) throw new ArgumentNullException("settings");

			// The cast assumes ConvertToApi yields CashRegisterSettings for cash register
			// settings; any other type throws InvalidCastException here.
			var cashRegisterSettings = (CashRegisterSettings)settings.ConvertToApi(deviceId);
			return new CashRegisterWrapper(cashRegisterFactory.Create(deviceId, cashRegisterSettings), deviceId);
		}
	}
}
