using System;

namespace IxteMex.Api.Data.Device.Settings
{
    [Serializable]
    public class DeviceNumberSetting
    {
        public string Name { get; set; }
    }
}
