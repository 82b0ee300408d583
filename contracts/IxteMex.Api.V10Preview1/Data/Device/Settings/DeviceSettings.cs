using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Settings
{
    [Serializable]
    public class DeviceSettings
    {
        public IEnumerable<DeviceSetting> Settings { get; set; }
        public bool Autorun { get; set; }
        public string FriendlyName { get; set; }
        public string FactoryCode { get; set; }
        public string Description { get; set; }
        public Guid? DeviceId { get; set; }
    }
}
