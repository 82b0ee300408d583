using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Settings
{
    [Serializable]
    public class DeviceStringSetting
    {
        public string Name { get; set; }
        public List<string> AllowedValues { get; set; }
    }
}
