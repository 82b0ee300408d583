using System;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class FiscalModuleWarningInfo
    {
        public FiscalModuleWarningCode Code { get; set; }
        public string Message { get; set; }
    }
}
