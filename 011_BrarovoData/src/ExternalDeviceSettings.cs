using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// External device with a factory code, description and a list of typed settings, which starts
    /// null.
    /// </summary>
    [DataClass( RpcId = "ExternalDeviceSettings" )]
    public class ExternalDeviceSettings : DeviceSettings
    {
        protected ExternalDeviceSettings() {}

        public ExternalDeviceSettings(string javaDevice) : base(javaDevice) {}

        private string factoryCode;
        public string FactoryCode
        {
            get { return factoryCode; }
            set { factoryCode = value; }
        }

        private string description;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

		private List<ExternalDeviceSetting> settings;
		public List<ExternalDeviceSetting> Settings
		{
			get { return settings; }
            set { settings = value; }
        }

        /// <summary>
        /// Takes the driver's default settings as the list, each keeping the value of the setting of
        /// the same name that <paramref name="currentSettings"/> (may be null) or else these settings
        /// hold, where it fits (<see cref="ExternalDeviceSetting.TryMergeWith"/>).
        /// </summary>
        public void MergeWithDefaultSettings(ExternalDeviceSettings defaultSettings, ExternalDeviceSettings currentSettings)
        {
            var savedSettings = settings;
            settings = defaultSettings.Settings?
                .Select(defaultSetting => defaultSetting.TryMergeWith(
                    currentSettings?.Settings?.FirstOrDefault(s => s.Name == defaultSetting.Name)
                    ?? savedSettings?.FirstOrDefault(s => s.Name == defaultSetting.Name)))
                .ToList();
        }
    }
}
