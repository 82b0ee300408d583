using System;

namespace IxteMex.Api.Data.Device.Settings
{
    /// <summary>
    /// One named setting of a device driver, with the label the settings screen shows.
    /// </summary>
    [Serializable]
    public abstract class DeviceSetting
    {
        public string Name { get; set; }

        public string Label { get; set; }
    }
}
