using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class DeviceSettings
    {
        public Guid DeviceId { get; set; }

        public bool Autorun { get; set; }

        public string FriendlyName { get; set; }

        public string FactoryCode { get; set; }

        public string Description { get; set; }

        public object Settings { get; set; }
    }
}
