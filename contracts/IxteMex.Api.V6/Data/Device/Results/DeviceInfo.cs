using System;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// What a device tells of itself: its settings, its state and a comment on it.
    /// </summary>
    [Serializable]
    public class DeviceInfo
    {
        public DeviceSettings Settings { get; set; }

        public State State { get; set; }

        public string Comment { get; set; }
    }
}
