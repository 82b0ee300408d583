using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Settings
{
    /// <summary>
    /// A text setting of at most MaxLength characters, from AllowedValues when that is not empty.
    /// </summary>
    [Serializable]
    public class DeviceStringSetting : DeviceSetting
    {
        public string Value { get; set; }

        public int MaxLength { get; set; }

        public List<string> AllowedValues { get; set; }
    }
}
