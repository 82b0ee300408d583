/*
 * Builds scale adapters. Create rejects null settings, converts them, asks the wrapped factory for
 * a scale with the given id, and wraps the result in a ScaleWrapper carrying the same id.
 */
using System;
using IxteMex.Api.Devices;
using IxteMex.Api.V7Preview3.Extensions;

namespace IxteMex.Api.V7Preview3.Device
{
    internal sealed class ScaleFactoryWrapper : DeviceFactoryWrapper, IScaleFactoryWrapper
    {
        private readonly IScaleFactory scaleFactory;

        public ScaleFactoryWrapper(IScaleFactory scaleFactory) : base(scaleFactory)
        {
            this.scaleFactory = scaleFactory;
        }

        public IScaleWrapper Create(Guid deviceId, Brarovo.CashServer.Services.Data.Device.IDeviceSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            // If the factory returns a null scale, the ScaleWrapper constructor throws
            // ArgumentNullException.
            return new ScaleWrapper(
                scaleFactory.Create(deviceId, settings.ConvertToApi()),
                deviceId
            );
        }
    }
}
