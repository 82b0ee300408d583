/*
 * Creates plugin scales through the remotable scale factory and wraps each one as a ScaleWrapper,
 * on top of the base class's factory info and default settings.
 */
using System;
using Brarovo.Data;
using IxteMex.Api.Devices;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10.Extensions;

namespace IxteMex.Api.V10.Device
{
    internal sealed partial class ScaleFactoryWrapper : DeviceFactoryWrapper, IScaleFactoryWrapper
    {
        private readonly IRemotableScaleFactory scaleFactory;

        public ScaleFactoryWrapper(IRemotableScaleFactory scaleFactory) : base(scaleFactory)
        {
            this.scaleFactory = scaleFactory;
        }

        #region Implementation of IScaleFactory

        /// <summary>
        /// Rejects null settings. The device id goes both to the plugin factory and into the
        /// settings conversion, and the wrapper is tagged with the factory's code.
        /// </summary>
        public IScaleWrapper Create(Guid deviceId, DeviceSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            return new ScaleWrapper(scaleFactory.Create(deviceId, settings.ConvertToApi(deviceId)), deviceId, scaleFactory.FactoryCode);
        }

        #endregion
    }
}
