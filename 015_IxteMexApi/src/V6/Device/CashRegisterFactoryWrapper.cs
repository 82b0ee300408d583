/*
 * Adapts a V6 plug-in cash register factory to the host's factory interface. Create checks the
 * settings, converts them to the API form for the given device id, asks the plug-in factory for a
 * device and wraps it in a CashRegisterWrapper bound to that id.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;

using Brarovo.Data;
using IxteMex.Api.V6.Extensions;

namespace IxteMex.Api.V6.Device
{
	internal sealed partial class CashRegisterFactoryWrapper : DeviceFactoryWrapper, IxteMex.Api.Devices.ICashRegisterFactoryWrapper
	{
		public CashRegisterFactoryWrapper(IxteMexApiV6::IxteMex.Api.Devices.ICashRegisterFactory cashRegisterFactory) : base(cashRegisterFactory)
		{
			this.cashRegisterFactory = cashRegisterFactory;
		}

		public IxteMex.Api.Devices.ICashRegisterWrapper Create(Guid deviceId, ExternalDeviceSettings settings)
		{
			if (settings == null)
			{
				throw new ArgumentNullException(nameof(settings));
			}
			return new CashRegisterWrapper(cashRegisterFactory.Create(deviceId, settings.ConvertToApi(deviceId)), deviceId);
		}
	}
}
