using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Device
{
    /// <summary>
    /// Информация о настройках внешнего устройства
    /// </summary>
    [Obsolete("This class is obsolete and is only provided to run upgade script when updating from old version. Please use Brarovo.Data.AgentDevice.Settings to access device settings", false)]
    [FrontRootEntity(IsImmutable = true, IsUpgradable = true)]
    public class DeviceSettings : FrontEntity, IDeviceSettings
    {
        /// <summary>
        /// Идентификатор устройства
        /// </summary>
        private readonly Guid deviceId;

        /// <summary>
        /// Код фабрики
        /// </summary>
        private readonly string factoryCode;

        /// <summary>
        /// Название устройства
        /// </summary>
        private readonly string description;

        /// <summary>
        /// Автозапуск устройства
        /// </summary>
        private readonly bool autorun;

        /// <summary>
        /// Отображаемое имя устройства
        /// </summary>
        private readonly string friendlyName;

        /// <summary>
        /// Настройки внешнего устройства
        /// </summary>
        private readonly List<ExternalDeviceSetting> settings;

        /// <summary>
        /// Создает сущность, только для сериализации!
        /// </summary>
        public DeviceSettings()
        {   
        }

        /// <summary>
        /// Конструктор по-умолчанию
        /// </summary>
        /// <param name="deviceId">Идентификатор устройства</param>
        /// <param name="autorun">Требуется автозапуск устройства</param>
        /// <param name="friendlyName">Отобрражаемое на терминале имя устройства</param>
        /// <param name="factoryCode">Код фабрики</param>
        /// <param name="description">Необязательное описание устройства</param>
        /// <param name="settings">Настройки устройства</param>
        public DeviceSettings(Guid deviceId, bool autorun, [NotNull] string friendlyName, string factoryCode, [NotNull] string description, [NotNull] IEnumerable<ExternalDeviceSetting> settings)
        {
            // friendlyName and factoryCode are marked or passed without a check, so only
            // description and settings are rejected when null; friendlyName may still arrive as
            // null.
            if (description == null)
            {
                throw new ArgumentNullException(nameof(description));
            }
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }
            // All fields are readonly and only set here, so an instance built by the serialization
            // constructor keeps default values unless the serializer writes the fields directly.
            this.deviceId = deviceId;
            this.autorun = autorun;
            this.friendlyName = friendlyName;
            this.factoryCode = factoryCode;
            this.description = description;
            // The sequence is copied into a new list, so later changes to the caller's collection
            // do not reach this entity, and a lazy sequence is run exactly once.
            this.settings = settings.ToList();
        }

        /// <summary>
        /// Идентификатор устройства
        /// </summary>
        public Guid DeviceId
        {
            // Stays Guid.Empty on an instance created by the parameterless constructor.
            get { return deviceId; }
        }

        /// <summary>
        /// Код фабрики поддерживаемой сервером
        /// </summary>
        public string FactoryCode
        {
            get { return factoryCode; }
        }

        /// <summary>
        /// Описание настройки
        /// </summary>
        public string Description
        {
            get { return description; }
        }

        /// <summary>
        /// Требуется автозапуск устройства
        /// </summary>
        public bool Autorun
        {
            get { return autorun; }
        }

        /// <summary>
        /// Отобрражаемое на терминале имя устройства
        /// </summary>
        public string FriendlyName
        {
            get { return friendlyName; }
        }

        /// <summary>
        /// Настройки внешнего устройства
        /// </summary>
        public IReadOnlyCollection<ExternalDeviceSetting> Settings
        {
            // The backing list is returned as a read-only view; callers that cast it back to List
            // could still change it, since no copy is made here.
            get { return settings; }
        }
    }
}
