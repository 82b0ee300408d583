using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Settings
{
    [Serializable]
    public class DeviceCustomEnumSetting : DeviceSetting
    {
        public string Name { get; set; }
        public bool IsList { get; set; }
        public List<DeviceCustomEnumSettingValue> Values { get; set; }
        public string Label { get; set; }
    }
}
