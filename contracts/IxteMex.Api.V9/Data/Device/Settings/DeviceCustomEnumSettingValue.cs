namespace IxteMex.Api.Data.Device.Settings
{
    public class DeviceCustomEnumSettingValue
    {
        public string Name { get; set; }

        public string Label { get; set; }

        public bool IsDefault { get; set; }
    }
}
