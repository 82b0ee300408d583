namespace IxteMex.Api.Data.Device.Tasks
{
    public class ConfigureDeviceSettingsTask
    {
        public object Settings { get; set; }
    }
}
