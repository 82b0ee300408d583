namespace IxteMex.Api.Data.Device.Settings
{
    public class DeviceNumberSetting : DeviceSetting
    {
        public string Name { get; set; }

        public object Label { get; set; }

        public decimal Value { get; set; }

        public decimal MaxValue { get; set; }

        public decimal MinValue { get; set; }

        public object SettingKind { get; set; }
    }
}
