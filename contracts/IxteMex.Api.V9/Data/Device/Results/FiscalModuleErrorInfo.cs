using System;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class FiscalModuleErrorInfo
    {
        public FiscalModuleErrorCode Code { get; set; }
        public string Message { get; set; }
    }
}
