using System;

namespace IxteMex.Api.Data.Device.Settings
{
    /// <summary>
    /// One value of a list setting.
    /// </summary>
    [Serializable]
    public class DeviceCustomEnumSettingValue
    {
        public string Name { get; set; }

        public string Label { get; set; }

        public bool IsDefault { get; set; }
    }
}
