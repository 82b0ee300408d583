/*
 * Holds device addressing settings for Hoist and adds no fields of its own. Each override hands
 * this instance to a visitor or to a config page creator, so the overload written for
 * HoistSettings is the one chosen.
 */
using Brarovo.Common;
using Brarovo.Configuration;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Настройки по адресации устройства
    /// </summary>
    [DataClass("HoistSettings")]
    public class HoistSettings : DeviceSettings
    {
        /// <summary>Internal use only. <b>Don't use it at any circumstances</b></summary>
        protected HoistSettings()
        {
        }

        public HoistSettings(string javaDevice) : base(javaDevice) {}

        /// <summary>
        /// Passing this with its static type HoistSettings selects the visitor's HoistSettings
        /// overload, and Load below does the same for loading.
        /// </summary>
        public override void Store(DeviceSettingsVisitor visitor) { visitor.Store(this); }

        public override void Load(DeviceSettingsVisitor visitor) { visitor.Load(this); }

        public override IValidator CreateConfigPage(IConfigPageCreator configPageCreator, PreviousDeviceSettings previousDeviceSettings)
        {
            return configPageCreator.Create(this, previousDeviceSettings);
        }
    }
}
