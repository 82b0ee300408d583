using System;

namespace IxteMex.Api.Data.Device.Settings
{
    /// <summary>
    /// A text setting of at most MaxLength characters.
    /// </summary>
    [Serializable]
    public class DeviceStringSetting : DeviceSetting
    {
        public DeviceStringSetting(string name, string label)
        {
            Name = name;
            Label = label;
        }

        public string Value { get; set; }

        public int MaxLength { get; set; }
    }
}
