using System.Collections.Generic;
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
        /// The settings take the shape the driver's defaults give, keeping the saved values (of
        /// <paramref name="currentSettings"/> when given, else of these settings) that still fit
        /// (<see cref="Brarovo.Common.src.Extensions.AgentDevicesHelper.MergeSettings"/>).
        /// </summary>
        public virtual void MergeWithDefaultSettings(ExternalDeviceSettings defaultSettings, ExternalDeviceSettings currentSettings = null)
        {
            if (defaultSettings.Settings != null)
            {
                Settings = Brarovo.Common.src.Extensions.AgentDevicesHelper.MergeSettings((currentSettings ?? this).Settings, defaultSettings.Settings);
            }
        }
    }
}
