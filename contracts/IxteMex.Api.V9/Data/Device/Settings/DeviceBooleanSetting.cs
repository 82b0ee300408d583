namespace IxteMex.Api.Data.Device.Settings
{
    public class DeviceBooleanSetting : DeviceSetting
    {
        public string Name { get; set; }

        public decimal Value { get; set; }

        public object Label { get; set; }
    }
}
