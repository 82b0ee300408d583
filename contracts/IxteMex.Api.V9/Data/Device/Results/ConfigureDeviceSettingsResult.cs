using System;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class ConfigureDeviceSettingsResult
    {
        public ConfigureDeviceSettingsResult(bool isSettingsConfigured)
        {
            IsSettingsConfigured = isSettingsConfigured;
        }

        public bool IsSettingsConfigured { get; set; }
    }
}
