using System;

namespace IxteMex.Api.Data.Device.Settings
{
    [Serializable]
    public class DeviceBooleanSetting : DeviceSetting
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool Value { get; set; }
    }
}
