using System;

namespace IxteMex.Api.Data.Device.Settings
{
    /// <summary>
    /// A number setting within MinValue and MaxValue, of the given kind.
    /// </summary>
    [Serializable]
    public class DeviceNumberSetting : DeviceSetting
    {
        public DeviceNumberSetting(decimal? minValue, decimal? maxValue, decimal? value, DeviceNumberSettingKind settingKind, string name, string label)
        {
            MinValue = minValue;
            MaxValue = maxValue;
            Value = value;
            SettingKind = settingKind;
            Name = name;
            Label = label;
        }

        public decimal? MinValue { get; set; }

        public decimal? MaxValue { get; set; }

        public decimal? Value { get; set; }

        public DeviceNumberSettingKind SettingKind { get; set; }
    }
}
