using System;

namespace IxteMex.Api.Data.Device.Settings
{
    /// <summary>
    /// A yes/no setting.
    /// </summary>
    [Serializable]
    public class DeviceBooleanSetting : DeviceSetting
    {
        public DeviceBooleanSetting(string name, string label)
        {
            Name = name;
            Label = label;
        }

        public bool Value { get; set; }
    }
}
