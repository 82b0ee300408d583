namespace IxteMex.Api.Data.Device.Results
{
    public class AutosearchDeviceSettingsResult
    {
        public AutosearchDeviceSettingsResult(object settings)
        {
            Settings = settings;
        }

        public object Settings { get; set; }
    }
}
