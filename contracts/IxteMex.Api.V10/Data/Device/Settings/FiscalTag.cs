using System;

namespace IxteMex.Api.Data.Device.Settings
{
    [Serializable]
    public class FiscalTag
    {
        public string Code { get; set; }
    }
}
