/*
 * Creates scale wrappers from a plugin's remote scale factory. Each call converts the server
 * settings for the given device id, asks the plugin for a scale, and wraps it together with that
 * id and the factory's code.
 */
extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Devices;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10Preview1.Extensions;

namespace IxteMex.Api.V10Preview1.Device {
	using IxteMexApiV10Preview1::IxteMex.Api;
	internal sealed partial class ScaleFactoryWrapper : DeviceFactoryWrapper, IxteMex.Api.Devices.IScaleFactoryWrapper
	{
		private readonly IRemotableScaleFactory scaleFactory;
		public ScaleFactoryWrapper(IRemotableScaleFactory scaleFactory) : base(scaleFactory)
		{
			this.scaleFactory = scaleFactory;
		}

		public IxteMex.Api.Devices.IScaleWrapper Create(Guid deviceId, DeviceSettings settings)
		{
			// Checked before any remote call; the device id is not validated.
			if (settings == null) throw new ArgumentNullException("settings");

			var scale = scaleFactory.Create(deviceId, settings.ConvertToApi(deviceId));
			// The factory code is read from the plugin factory at each creation.
			return new ScaleWrapper(scale, deviceId, scaleFactory.FactoryCode);
		}
	}
}
