using System;

namespace IxteMex.Api.Data.Device.Settings
{
    /// <summary>
    /// A yes/no setting.
    /// </summary>
    [Serializable]
    public class DeviceBooleanSetting : DeviceSetting
    {
        public bool Value { get; set; }
    }
}
