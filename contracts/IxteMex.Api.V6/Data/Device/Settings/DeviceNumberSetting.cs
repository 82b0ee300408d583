using System;

namespace IxteMex.Api.Data.Device.Settings
{
    /// <summary>
    /// A number setting within MinValue and MaxValue, of the given kind.
    /// </summary>
    [Serializable]
    public class DeviceNumberSetting : DeviceSetting
    {
        public decimal? MinValue { get; set; }

        public decimal? MaxValue { get; set; }

        public decimal? Value { get; set; }

        public DeviceNumberSettingKind SettingKind { get; set; }
    }
}
