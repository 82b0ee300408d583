using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Settings
{
    /// <summary>
    /// The settings of one plug-in device: who it is, whether it starts by itself and its driver's own settings.
    /// </summary>
    [Serializable]
    public class DeviceSettings
    {
        public Guid DeviceId { get; set; }

        public bool Autorun { get; set; }

        public string FriendlyName { get; set; }

        public string Code { get; set; }

        public List<DeviceSetting> Settings { get; set; }
    }
}
