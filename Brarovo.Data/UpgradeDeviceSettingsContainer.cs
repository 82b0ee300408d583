/*
 * A cached entity that wraps one DeviceSettings object together with an optional device id and an
 * overwrite flag, so the settings can be handled as a single item with its own id.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Framework.Persistence;

namespace Brarovo.Data
{
    /// <summary>
    /// Это контейнер для объекта DeviceSettings (перекладываем в него настройки оборудования), чтобы можно
    /// было их синхронизировать (т.е. настройки устройства, а иногда - эквайринговые).
    /// </summary>
    [DataClass("UpgradeDeviceSettingsContainer")]
    public class UpgradeDeviceSettingsContainer : CachedEntity
    {
        /// <summary>
        /// Nullable, so a container can carry settings without naming a device.
        /// </summary>
        private Guid? deviceId;
        private DeviceSettings settings;
        /// <summary>
        /// Only stored here, and nothing in this class acts on it.
        /// </summary>
        private bool isOverwriteExisting;

        protected UpgradeDeviceSettingsContainer()
        {
        }

        public UpgradeDeviceSettingsContainer(Guid id, Guid? deviceId, DeviceSettings settings, bool isOverwriteExisting) : base(id)
        {
            this.deviceId = deviceId;
            this.settings = settings;
            this.isOverwriteExisting = isOverwriteExisting;
        }

        /// <summary>
        /// Sets only the id. The settings and device id stay null, and the overwrite flag stays
        /// false.
        /// </summary>
        public UpgradeDeviceSettingsContainer(Guid id) : base(id)
        {
        }

        public Guid? DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }
        public DeviceSettings Settings {
            get { return settings; }
            set { settings = value; }
        }
        public bool IsOverwriteExisting {
            get { return isOverwriteExisting; }
            set { isOverwriteExisting = value; }
        }
    }
}
