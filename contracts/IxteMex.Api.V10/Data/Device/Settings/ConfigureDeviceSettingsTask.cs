using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Settings
{
    [Serializable]
    public class ConfigureDeviceSettingsTask
    {
        public List<DeviceSetting> Settings { get; set; }
    }
}
