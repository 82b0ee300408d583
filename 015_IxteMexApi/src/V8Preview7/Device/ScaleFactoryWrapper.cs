/*
 * Creates scale wrappers from a plugin's remotable scale factory. It passes the shared factory
 * base its code and description.
 */
using System;
using Brarovo.Data;
using IxteMex.Api.Devices;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V8Preview7.Extensions;

namespace IxteMex.Api.V8Preview7.Device {
    internal sealed partial class ScaleFactoryWrapper : DeviceFactoryWrapper, IScaleFactoryWrapper {
        public ScaleFactoryWrapper(RemotableScaleFactory scaleFactory) : base(scaleFactory) {
            this.scaleFactory = scaleFactory;
        }

        /// <summary>
        /// Settings must not be null. The same deviceId goes to the settings conversion, to the
        /// plugin factory, and to the new wrapper, and the wrapper is tagged with the factory's
        /// code.
        /// </summary>
        public IScaleWrapper Create(Guid deviceId, DeviceSettings settings) {
            if (settings == null) {
                throw new ArgumentNullException(nameof(settings));
            }

            return new ScaleWrapper(scaleFactory.Create(deviceId, settings.ConvertToApi(deviceId)), deviceId, scaleFactory.FactoryCode);
        }
    }
}
