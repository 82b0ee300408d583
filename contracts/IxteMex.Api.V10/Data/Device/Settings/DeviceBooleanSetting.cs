using System;

namespace IxteMex.Api.Data.Device.Settings
{
    [Serializable]
    public class DeviceBooleanSetting
    {
        public string Name { get; set; }
    }
}
