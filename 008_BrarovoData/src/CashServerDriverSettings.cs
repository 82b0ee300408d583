/*
 * Settings for a cash server driver that hold nothing beyond the base device settings; storing,
 * loading and building the config page are each handed to an overload chosen by this concrete
 * type.
 */
using Brarovo.Common;
using Brarovo.Configuration;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("CashServerDriverSettings")]
    public class CashServerDriverSettings : DeviceSettings
    {
        protected CashServerDriverSettings() { }

        public CashServerDriverSettings(string javaDevice) : base(javaDevice)
        {
        }

        public override void Store(DeviceSettingsVisitor visitor)
        {
            visitor.Store(this);
        }

        public override void Load(DeviceSettingsVisitor visitor)
        {
            visitor.Load(this);
        }

        /// <summary>
        /// Empty, so this driver puts nothing into the previous settings that are passed on to the
        /// config page.
        /// </summary>
        public override void FillPreviousSettings(PreviousDeviceSettings previousDeviceSettings)
        {
        }

        public override IValidator CreateConfigPage(IConfigPageCreator configPageCreator, PreviousDeviceSettings previousDeviceSettings)
        {
            return configPageCreator.Create(this, previousDeviceSettings);
        }
    }
}
