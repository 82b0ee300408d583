using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class AutosearchDeviceSettingsResult
    {
        public AutosearchDeviceSettingsResult(List<DeviceSetting> settings)
        {
            Settings = settings;
        }

        public List<DeviceSetting> Settings { get; set; }
    }
}
