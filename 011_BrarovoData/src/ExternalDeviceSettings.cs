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
        /// The settings take the shape the driver's defaults give: each default setting keeps the
        /// saved value of the setting of its name (of <paramref name="currentSettings"/> when given,
        /// else of these settings) where that value fits it (<see cref="ExternalDeviceSetting.TryMergeWith"/>);
        /// a saved setting the defaults no longer hold is dropped.
        /// </summary>
        public virtual void MergeWithDefaultSettings(ExternalDeviceSettings defaultSettings, ExternalDeviceSettings currentSettings = null)
        {
            var saved = (currentSettings ?? this).Settings ?? new List<ExternalDeviceSetting>();
            Settings = defaultSettings.Settings?
                .Select(setting => setting.TryMergeWith(saved.FirstOrDefault(old => old.Name == setting.Name)))
                .ToList();
        }
    }
}
