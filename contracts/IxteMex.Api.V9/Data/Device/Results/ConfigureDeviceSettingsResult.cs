namespace IxteMex.Api.Data.Device.Results
{
    public class ConfigureDeviceSettingsResult
    {
        public ConfigureDeviceSettingsResult(bool isSettingsConfigured)
        {
            IsSettingsConfigured = isSettingsConfigured;
        }

        public bool IsSettingsConfigured { get; set; }
    }
}
