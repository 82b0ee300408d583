namespace IxteMex.Api.Data.Device.Settings
{
    public class DeviceNumberSetting : DeviceSetting
    {
        public string Name { get; set; }

        public object Label { get; set; }

        public string Value { get; set; }

        public object MaxValue { get; set; }

        public object MinValue { get; set; }

        public object SettingKind { get; set; }
    }
}
