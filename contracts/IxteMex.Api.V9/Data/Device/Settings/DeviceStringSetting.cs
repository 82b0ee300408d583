using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Settings
{
    public class DeviceStringSetting : DeviceSetting
    {
        public string Name { get; set; }

        public object Label { get; set; }

        public decimal Value { get; set; }

        public object MaxLength { get; set; }

        public List<string> AllowedValues { get; set; }
    }
}
