using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Settings
{
    public class DeviceSettings
    {
        public Guid DeviceId { get; set; }

        public bool Autorun { get; set; }

        public string FriendlyName { get; set; }

        public string FactoryCode { get; set; }

        public string Description { get; set; }

        public List<DeviceSetting> Settings { get; set; }
    }
}
