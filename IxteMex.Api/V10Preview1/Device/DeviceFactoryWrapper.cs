/*
 * Adapts a plugin's remote device factory to the server's factory interface. The factory code and
 * description are captured once as FactoryInfo. Default device settings are read from the plugin
 * on each access, and a blank factory code is filled in from FactoryInfo before conversion.
 */
extern alias IxteMexApiV10Preview1;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Devices;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10Preview1.Extensions;

namespace IxteMex.Api.V10Preview1.Device {
	using IxteMexApiV10Preview1::IxteMex.Api;
	internal abstract partial class DeviceFactoryWrapper : IxteMex.Api.Devices.IDeviceFactoryWrapper
	{
		private readonly IRemotableDeviceFactory deviceFactory;
		protected DeviceFactoryWrapper(IRemotableDeviceFactory deviceFactory)
		{
			this.deviceFactory = deviceFactory;
			FactoryInfo = new IxteMex.Api.Devices.Factory(deviceFactory.FactoryCode, deviceFactory.Description);
		}

		public IxteMex.Api.Devices.Factory FactoryInfo { get; }

		public ExternalDeviceSettings DefaultDeviceSettings
		{
			get
			{
				var deviceSettings = deviceFactory.DefaultDeviceSettings;

				var deviceFactorySettings = FactoryInfo.FactoryCode;
				// Fills in the code only when the settings' code is null, empty or whitespace and
				// the factory's own code is not blank.
				if (string.IsNullOrWhiteSpace(deviceSettings.FactoryCode) && !string.IsNullOrWhiteSpace(deviceFactorySettings))
				{
					deviceSettings.FactoryCode = deviceFactorySettings;
				}

				return deviceSettings.ConvertToBrarovo();
			}
		}
	}
}
