namespace IxteMex.Api.Data.Device.Settings
{
    public class DeviceCustomEnumSetting : DeviceSetting
    {
        public string Name { get; set; }

        public object Label { get; set; }

        public bool IsList { get; set; }

        public object Values { get; set; }
    }
}
