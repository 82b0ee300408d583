using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Settings
{
    [Serializable]
    public class DeviceStringSetting : DeviceSetting
    {
        public string Name { get; set; }
        public List<string> AllowedValues { get; set; }
        public string Label { get; set; }
        public int MaxLength { get; set; }
        public string Value { get; set; }
    }
}
