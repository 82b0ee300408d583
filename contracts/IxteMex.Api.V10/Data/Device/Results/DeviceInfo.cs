using System;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class DeviceInfo
    {
        public string Comment { get; set; }
    }
}
