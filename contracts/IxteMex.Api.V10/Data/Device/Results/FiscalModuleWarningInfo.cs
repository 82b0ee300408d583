using System;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class FiscalModuleWarningInfo
    {
        public string Code { get; set; }
        public string Message { get; set; }
    }
}
