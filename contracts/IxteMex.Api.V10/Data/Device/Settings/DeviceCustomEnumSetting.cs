using System;

namespace IxteMex.Api.Data.Device.Settings
{
    [Serializable]
    public class DeviceCustomEnumSetting
    {
        public string Name { get; set; }
        public bool IsList { get; set; }
    }
}
