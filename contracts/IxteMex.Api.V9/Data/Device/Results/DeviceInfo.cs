using System;
using IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class DeviceInfo
    {
        public string Comment { get; set; }
        public DeviceSettings Settings { get; set; }
        public State State { get; set; }
    }
}
