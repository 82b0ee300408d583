using System;

namespace IxteMex.Api.Data.Device.Settings
{
    [Serializable]
    public class DeviceNumberSetting : DeviceSetting
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public DeviceNumberSettingKind SettingKind { get; set; }
        public decimal? Value { get; set; }
        public decimal? MaxValue { get; set; }
        public decimal? MinValue { get; set; }
    }
}
