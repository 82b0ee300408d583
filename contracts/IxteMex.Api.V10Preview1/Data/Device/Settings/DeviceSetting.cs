using System;

namespace IxteMex.Api.Data.Device.Settings
{
    [Serializable]
    public class DeviceSetting
    {
    }
}
