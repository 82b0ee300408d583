using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Settings
{
    /// <summary>
    /// A setting chosen from a list of values, one or (when IsList) several.
    /// </summary>
    [Serializable]
    public class DeviceCustomEnumSetting : DeviceSetting
    {
        public bool IsList { get; set; }

        public List<DeviceCustomEnumSettingValue> Values { get; set; }
    }
}
