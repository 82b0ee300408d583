extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Device
{
    using IxteMexApiV10::IxteMex.Api;
    using System;

    using Brarovo.Data;
    using IxteMexApiV10::IxteMex.Api.Devices;
    using IxteMex.Api.Devices;
    using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
    using IxteMex.Api.V10Preview2.Extensions;

    /// <summary>
    /// Фабрика весов.
    /// </summary>
    internal sealed partial class ScaleFactoryWrapper : DeviceFactoryWrapper, IScaleFactoryWrapper
    {
        private readonly IRemotableScaleFactory scaleFactory;

        /// <summary>
        /// Создает экземпляр <see cref="ScaleFactoryWrapper"/>.
        /// </summary>
        /// <param name="scaleFactory">Обработчик событий фабрики весов.</param>
        public ScaleFactoryWrapper(IRemotableScaleFactory scaleFactory)
            : base(scaleFactory)
        {
            // The factory is kept under its scale type as well, because the base class holds it
            // only as a general device factory.
            this.scaleFactory = scaleFactory;
        }

        /// <summary>
        /// Создает новый экземпляр весов на базе соответствующей фабрики.
        /// </summary>
        /// <param name="deviceId">Идентификатор устройства.</param>
        /// <param name="settings">Настройки устройства.</param>
        public IScaleWrapper Create(Guid deviceId, DeviceSettings settings)
        {
            // deviceId is not checked, so Guid.Empty is passed on as it is.
            if (null == settings)
            {
                throw new ArgumentNullException("settings");
            }

            var scale = this.scaleFactory.Create(deviceId, settings.ConvertToApi(deviceId));

            // The wrapper takes its factory code from this scale factory, so every scale it
            // creates records where it came from.
            return new ScaleWrapper(scale, deviceId, scaleFactory.FactoryCode);
        }
    }
}
