using System;

namespace IxteMex.Api.Data.Device.Settings
{
    [Serializable]
    public class DeviceCustomEnumSettingValue
    {
        public string Name { get; set; }
        public bool IsDefault { get; set; }
        public string Label { get; set; }
    }
}
